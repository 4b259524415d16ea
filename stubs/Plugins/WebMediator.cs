// Stand-in for the WebMediator native web-view plug-in: keeps the URL and visibility; a page's message arrives as the native side's
// SendMessage to HandleMessage (console: `send HandleMessage /close`) and is returned by PollMessage.
using System.Collections.Generic;
using UnityEngine;

public class WebMediatorMessage
{
	public string path;
}

public class WebMediator : MonoBehaviour
{
	public static string url;
	static bool visible;
	static readonly Queue<WebMediatorMessage> messages = new Queue<WebMediatorMessage>();

	public static void Install() { url = null; visible = false; messages.Clear(); new GameObject("WebMediator").AddComponent<WebMediator>(); }
	public static void LoadUrl(string address) { url = address; }
	public static void SetMargin(int left, int top, int right, int bottom) { }
	public static void Show() { visible = true; }
	public static void Hide() { visible = false; }
	public static bool IsVisible() { return visible; }
	void HandleMessage(string path) { messages.Enqueue(new WebMediatorMessage { path = path }); }
	public static WebMediatorMessage PollMessage() { return messages.Count > 0 ? messages.Dequeue() : null; }
}
