/*
 * Moves this object by each drag's pointer delta, so it follows the pointer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointController : MonoBehaviour , IDragHandler
{
    public void OnDrag(PointerEventData eventData)
    {
        gameObject.transform.position += (Vector3) eventData.delta;
    }
}
