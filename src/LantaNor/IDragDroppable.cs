/*
 * Declares one callback through which an implementer receives a drag-drop success flag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;



namespace LantaNor
{
    public interface IDragDroppable
    {
        void DragDropComplete(bool success);
    }
}
