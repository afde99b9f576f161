/*
 * Turns a pointer click on a board cell into a block click on the owning pan scene. The cell's
 * local position is converted to a grid coordinate and validated, and the pan block found there is
 * passed to the scene's Click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garvibex.Core
{
    public class PuzzleCollider : MonoBehaviour, IPointerClickHandler
    {
        private PuzzlePanScene m_panScene;

        private void Start()
        {
            InitPanScene();
        }

        private void InitPanScene()
        {
            m_panScene = GetComponentInParent<PuzzlePanScene>();
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // The scene is looked up again here in case Start has not cached it yet.
            if (m_panScene == null)
            {
                InitPanScene();
            }

            if (!m_panScene.IsClickDisabled)
            {
                // The collider's own local position stands for its cell, so it must sit at a cell
                // position for the lookup to hit the right block.
                var coord = CoreUtility.PositionToCoordinate(transform.localPosition);
                if (CoreUtility.ValidCoordinate(coord))
                {
                    var block = m_panScene.Pan.PanBlockArray[coord.x, coord.y];
                    if (block != null)
                    {
                        m_panScene.Click(block);
                    }
                }
            }
        }
    }
}
