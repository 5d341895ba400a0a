// Stand-in for the UniWebView plug-in: keeps the loaded URL and whether it is shown; loads nothing and raises no event by itself.
using System;
using System.Collections.Generic;
using UnityEngine;
#pragma warning disable CS0067
public enum UniWebViewTransitionEdge { None, Top, Bottom }
public struct UniWebViewMessage {
	public Dictionary<string, string> Args { get; private set; }
}
public class UniWebView : MonoBehaviour {
	public string url;
	internal bool shown;
	public Rect Frame { get; set; }
	public event Action<UniWebView, string> OnPageStarted;
	public event Action<UniWebView, int, string> OnPageFinished;
	public event Action<UniWebView, int, string> OnPageErrorReceived;
	public event Action<UniWebView, UniWebViewMessage> OnMessageReceived;
	public event Func<UniWebView, bool> OnShouldClose;
	public void Load() { }
	/// <summary>
	/// Only stores the URL, unlike the real plug-in, which loads the page into the view.
	/// </summary>
	public void Load(string url) { this.url = url; }
	public bool Show(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f) { return shown = true; }
	public bool Hide(bool fade = false, UniWebViewTransitionEdge edge = UniWebViewTransitionEdge.None, float duration = 0.4f) { shown = false; return true; }
	public void Stop() { }
	public void CleanCache() { }
	public void SetShowSpinnerWhileLoading(bool flag) { }
	public void SetBackButtonEnabled(bool enabled) { }
	public void SetShowToolbar(bool show, bool animated = false, bool onTop = true, bool adjustInset = false) { }
	public void SetToolbarDoneButtonText(string text) { }
}
