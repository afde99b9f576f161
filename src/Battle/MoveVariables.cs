using System;
using UnityEngine;
using DG.Tweening;
using Garvibex.Core;

namespace Garvibex.Battle
{
    /// <summary>
    /// The moving parts of the board: MoveBlock holds the block wrappers and MovePan the cell
    /// backgrounds. A week battle's layout may run below the view: once no obstacle is left in
    /// view, each settled move sinks the board one row, until the layout's last row is in view.
    /// </summary>
    [Serializable]
    public class MoveVariables
    {
        public Transform MoveBlock;
        public Transform MovePan;

        private bool m_isWeekBattle;
        private bool m_isMoving;
        private PuzzlePanScene m_panScene;
        private int m_row;

        public bool IsWeekBattle
        {
            get { return m_isWeekBattle; }
        }

        public void Init(LevelPanData panData, PuzzlePanScene panScene)
        {
            m_isWeekBattle = CoreDefine.IsWeekBattle(panData.Id);
            m_panScene = panScene;
        }

        public void BeginMovePan()
        {
            m_isMoving = m_isWeekBattle;
        }

        /// <summary>
        /// The top row leaves, every row climbs one cell and the layout's next row comes in at
        /// the bottom (a 0 block is a random colour that lines nothing up); a board left with no
        /// move is shuffled as after any move. The blocks and cells slide up from where they were.
        /// </summary>
        public void CheckMoveNext()
        {
            if (!m_isMoving)
            {
                return;
            }
            CoreBlockPan pan = m_panScene.Pan;
            LevelPanData config = pan.PanConfig;
            int next = CoreDefine.PANHEIGHT + m_row;
            if (next >= config.PanConfig.Count || pan.GetAllObstacleCoords().Count > 0)
            {
                return;
            }
            m_row++;
            for (int c = 0; c < CoreDefine.PANWIDTH; c++)
            {
                m_panScene.RemoveWrapperAndBlock(new Coordinate(c, CoreDefine.PANHEIGHT - 1));
                for (int r = CoreDefine.PANHEIGHT - 1; r > 0; r--)
                {
                    Coordinate coord = new Coordinate(c, r);
                    pan.PlaceBlock(pan[new Coordinate(c, r - 1)], coord);
                    pan.PlacePanBlock(pan.PanBlockArray[c, r - 1], coord);
                    m_panScene.RefreshCoordinate(coord);
                }
                Coordinate bottom = new Coordinate(c, 0);
                pan.PlacePanBlock(new CorePanBlock(config.PanConfig[next][c], 240000, bottom), bottom);
                int id = config.BlockConfig[next][c];
                BlockInitArg arg = new BlockInitArg(pan);
                arg.Coord = bottom;
                arg.BuffID = config.BuffConfig[next][c];
                arg.Id = id != 0 ? id : (int)pan.OnBattleTypes[UnityEngine.Random.Range(0, pan.OnBattleTypes.Length)];
                pan.GenerateBlock(arg, true);
                if (id == 0)
                {
                    pan[bottom].ChangeUniqueType();
                }
                m_panScene.RefreshCoordinate(bottom);
            }
            if (!pan.CheckValidMove())
            {
                m_panScene.PerformBeforeIdle();
            }
            MoveBlock.localPosition = new Vector3(0, -CoreDefine.BLOCKLENTH, 0);
            MovePan.localPosition = MoveBlock.localPosition;
            MovePan.DOLocalMoveY(0, 0.4f);
            MoveBlock.DOLocalMoveY(0, 0.4f).OnComplete(RefreshPositions);
        }

        /// <summary>
        /// A fall's landing squash, still playing when the move settles, ends where its block
        /// was before the board sank: once the board is still, every block takes its place.
        /// </summary>
        private void RefreshPositions()
        {
            foreach (Coordinate coord in m_panScene.Pan.AllCoords)
            {
                if (m_panScene[coord] != null)
                {
                    m_panScene[coord].RefreshPosition();
                }
            }
        }

        public void Reset(bool isMoving)
        {
            m_isMoving = isMoving;
            m_row = 0;
            MoveBlock.localPosition = Vector3.zero;
            MovePan.localPosition = Vector3.zero;
        }
    }
}
