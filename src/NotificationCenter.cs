/*
 * Global string-keyed event bus. addCallback appends a delegate to the list for a name, and
 * postNotification calls every delegate in that list, in registration order, with the same
 * argument. All state lives in one static table, so subscribers must remove their callbacks when
 * they go away.
 */
using System.Collections;
using UnityEngine;

public class NotificationCenter
{
    public NotificationCenter()
    {
    }

    // Public interface follows.
    public delegate void callbackType(object argument);
    public static Hashtable callbacks { get { return _callbacks; } }


    // Adds a callback for a notification.
    public static void addCallback(string notificationName, callbackType userFunction)
    {
        // A name's list is created on first use; adding the same delegate twice makes it run twice
        // on each post.
        if (_callbacks.ContainsKey(notificationName) == false)
        {
            _callbacks.Add(notificationName, new ArrayList());
        }
        (_callbacks[notificationName] as ArrayList).Add(userFunction);
    }

    // Posts a notification.
    public static void postNotification(string notificationName, object userData)
    {
        if (_callbacks.ContainsKey(notificationName))
        {
            ArrayList callbackList = _callbacks[notificationName] as ArrayList;
            // If any callbackTypes with notificationName exist, invoke.
            foreach (callbackType callback in callbackList)
            {
                // Invoke registered mehtod with pass value to method.
                callback(userData);
            }
        }
    }

    public static void removeCallback(string notificationName, callbackType userFunction)
    {
        if (_callbacks.ContainsKey(notificationName))
        {
            ArrayList callbackList = _callbacks[notificationName] as ArrayList;
            if (callbackList.Contains(userFunction))
            {
                // Remove drops only the first matching entry, so a duplicate registration stays in
                // the list.
                callbackList.Remove(userFunction);
            }
        }
    }

    // Implementation follows.
    private static Hashtable _callbacks = new Hashtable();
}
