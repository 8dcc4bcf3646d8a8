/*
 * Passes pointer down, up and click events that land on this UI object to the other objects under
 * the pointer, so objects beneath it still react. Each handler raycasts for all hits at the event
 * position through the current EventSystem. It then runs the same handler interface on every hit
 * except the object that first received the event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class Pvermeate : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{

    public void OnPointerDown(PointerEventData eventData)
    {
        this.PassEvent(eventData, ExecuteEvents.pointerDownHandler);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        this.PassEvent(eventData, ExecuteEvents.pointerUpHandler);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        this.PassEvent(eventData, ExecuteEvents.pointerClickHandler);
    }

    /// <summary>
    /// 将这个事件向下传递
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="data"></param>
    /// <param name="function"></param>
    public void PassEvent<T>(PointerEventData data, ExecuteEvents.EventFunction<T> function)
        where T : IEventSystemHandler
    {
        //检查射线所碰到的物体
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(data, results);

        GameObject current;
        // This is the object the event system already delivered to; skipping it below stops it
        // from handling the event twice.
        current = data.pointerCurrentRaycast.gameObject;

        // Hits that have no handler of type T are passed over by ExecuteEvents.Execute, so only
        // matching handlers run.
        for (int i = 0; i < results.Count; i++)
        {
            if (current != results[i].gameObject)
            {
                ExecuteEvents.Execute(results[i].gameObject, data, function);
                //RaycastAll后ugui会自己排序，如果你只想响应透下去的最近的一个响应，这里ExecuteEvents.Execute后直接break就行。
            }

        }
    }


}
