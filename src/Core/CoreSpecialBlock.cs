/*
 * Represents a special block spanning several cells: it caches a position, scale and rotation for
 * its shape, recomputed lazily after Coord changes, and decides whether it can be collected by
 * checking the pan cells it covers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using PelviRio;

namespace Garvibex.Core
{
    public class CoreSpecialBlock : ICollectable
    {
        private List<Coordinate> m_coverCoords;

        //cache data
        private BlockSpecialType     m_type;

        private Coordinate m_coord;
        /// <summary>
        /// Set by the Coord setter and cleared by CaculateTransform; it starts false, so the
        /// transform stays at default zero until Coord is first set.
        /// </summary>
        private bool                 m_dirty;
        private Vector3              m_position;
        private Vector3              m_scale;
        private Vector3              m_rotation;

        private CoreBlockSpecialData m_data;

        private CoreBlockPan m_pan;

        public CoreSpecialBlock(CoreBlockPan pan, BlockSpecialType type)
        {
            m_type = type;
            m_pan = pan;
            m_dirty = false;
            m_data = BlockSpecialDataManager.Instance.GetData((int)type);
            
            if (m_data == null)
                Debug.LogError("Error to get block special data !");
        }

        public BlockSpecialType Type { get { return m_type; } }
        public CoreBlockSpecialData Data { get { return m_data; } }
        public int ID { get { return m_data.Id; } }

        public Coordinate Coord
        {
            get { return m_coord; }
            set { m_coord = value; m_dirty = true; }
        }

        public List<Coordinate> CoverCoords
        {
            get { return m_coverCoords; }
            set { m_coverCoords = value; }
        }
        public Vector3 Position { get { CaculateTransform(); return m_position; } }
        public Vector3 Scale { get { CaculateTransform(); return m_scale; } }
        public Vector3 Rotation { get { CaculateTransform(); return m_rotation; } }

        /// <summary>
        /// Moves the cell center of Coord by half a block per extra column and row, so the position
        /// is the middle of the whole shape. Example: width 2, height 1 adds BLOCKLENTH * 0.5 to x,
        /// gives scale (1, 2) and rotation -90, so a tall sprite lies flat.
        /// </summary>
        public void CaculateTransform()
        {
            if (!m_dirty) return;

            m_position = CoreUtility.CoordinateToPosition(m_coord);
            m_scale = Vector3.one;
            m_rotation = Vector3.zero;

            BlockSize blockSize = CoreDefine.SpecialBlockSizes[m_type];

            m_position.x += CoreDefine.BLOCKLENTH * 0.5f * (blockSize.width - 1);
            m_position.y += CoreDefine.BLOCKLENTH * 0.5f * (blockSize.height - 1);

            m_scale.x = Mathf.Min(blockSize.height, blockSize.width);
            m_scale.y = Mathf.Max(blockSize.height, blockSize.width);

            m_rotation.z = blockSize.width - blockSize.height > 0 ? -90 : 0;
            
            m_dirty = false;
        }

        /// <summary>
        /// Returns false if any covered pan cell holds a jam; CoverCoords must be set before the
        /// call.
        /// </summary>
        public bool CanCollect()
        {
            bool canCollect = true;

            for (int i = 0; i < m_coverCoords.Count; i++)
            {
                CorePanBlock panBlock = m_pan.PanBlockArray[m_coverCoords[i].x, m_coverCoords[i].y];
                if(CoreDefine.IsJam(panBlock.ID))
                    canCollect = false;
            }

            return canCollect;
        }
    }
}
