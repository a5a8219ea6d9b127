/*
 * Registers a handler that logs incoming news events, waits frame by frame until the attached
 * SocketIOConnection reports Ready, then emits one message.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(SocketIOConnection))]
public class SocketIOClientExample : MonoBehaviour
{
    IEnumerator Start()
    {
        SocketIOConnection io = GetComponent<SocketIOConnection>();
        io.On("news", HandleNewsEvent);

        while (!io.Ready) { yield return null; }
        io.Emit("my other event", "boo!");
    }

    void HandleNewsEvent(SocketIOConnection socket, SocketIOMessage msg)
    {
        Debug.Log("Received Event: " + msg.eventName + "(" + msg.args + ")");
    }
};
