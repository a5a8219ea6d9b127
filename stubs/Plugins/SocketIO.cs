// Stand-in for the Unity socket.io plug-in (SocketIOConnection, SocketIOMessage), handing the
// socket.io work to the SocketIOClient package. It connects when it starts; handlers run on the
// main thread from Update.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading.Tasks;
using SocketIOClient;
using UnityEngine;

public class SocketIOMessage
{
	public string eventName;
	/// <summary>The event's arguments as a JSON array.</summary>
	public string args;
}

public class SocketIOConnection : MonoBehaviour
{
	public string url = "http://127.0.0.1:3000";

	SocketIO socket;
	readonly Dictionary<string, List<Action<SocketIOConnection, SocketIOMessage>>> handlers = new Dictionary<string, List<Action<SocketIOConnection, SocketIOMessage>>>();
	readonly ConcurrentQueue<SocketIOMessage> received = new ConcurrentQueue<SocketIOMessage>();
	volatile string error;

	public bool Ready
	{
		get { return socket != null && socket.Connected; }
	}

	public void On(string eventName, Action<SocketIOConnection, SocketIOMessage> handler)
	{
		List<Action<SocketIOConnection, SocketIOMessage>> list;
		if (!handlers.TryGetValue(eventName, out list))
		{
			handlers[eventName] = list = new List<Action<SocketIOConnection, SocketIOMessage>>();
		}
		list.Add(handler);
	}

	public void Emit(string eventName, string data)
	{
		socket.EmitAsync(eventName, new object[] { data });
	}

	void Start()
	{
		socket = new SocketIO(new Uri(url));
		socket.OnAny((eventName, context) =>
		{
			var packet = Newtonsoft.Json.Linq.JArray.Parse(context.RawText);
			packet.RemoveAt(0);
			received.Enqueue(new SocketIOMessage { eventName = eventName, args = packet.ToString(Newtonsoft.Json.Formatting.None) });
			return Task.CompletedTask;
		});
		socket.ConnectAsync().ContinueWith(task =>
		{
			if (task.IsFaulted) error = task.Exception.GetBaseException().Message;
		});
	}

	void Update()
	{
		if (error != null)
		{
			Debug.LogError("socket.io: " + error);
			error = null;
		}
		SocketIOMessage message;
		while (received.TryDequeue(out message))
		{
			List<Action<SocketIOConnection, SocketIOMessage>> list;
			if (handlers.TryGetValue(message.eventName, out list))
			{
				foreach (var handler in list.ToArray()) handler(this, message);
			}
		}
	}

	void OnDestroy()
	{
		if (socket != null) socket.Dispose();
	}
}
