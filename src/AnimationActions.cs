/*
 * Fires inspector-configured UnityEvents by name: a caller passes a string, and every
 * AnimationAction in the array with that exact name runs its event.
 */
using UnityEngine;
using UnityEngine.Events;
using System;

[System.Serializable]
public class AnimationAction
{
    public string name;
    public ActionEvent actionEvent = new ActionEvent();

    [System.Serializable]
	public class ActionEvent : UnityEvent{}


    public void InvokeAnimationAction()
    {
        actionEvent.Invoke();
    }

}

public class AnimationActions : MonoBehaviour 
{
    public AnimationAction[] events;

    public void InvokeAnimationAction(string name)
    {
        if (events == null || events.Length == 0)
            return;

        for (int i = 0; i < events.Length; i++)
        {
            // Null entries, entries without an event and non-matching names are skipped, so
            // several entries that share one name all fire, in array order.
            if (events[i] == null || events[i].actionEvent == null || events[i].name != name)
                continue;

            events[i].InvokeAnimationAction();
        }
    }
}
