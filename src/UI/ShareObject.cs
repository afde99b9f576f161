/*
 * Abstract base for share card objects; subclasses implement InitObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public abstract class ShareObject : MonoBehaviour
    {
        protected abstract void InitObject();
    }
}
