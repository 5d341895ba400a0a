// Stand-in for Unity's input and device services: no touches, no keys, no gyro.
using System;
using System.Collections.Generic;
namespace UnityEngine {
	public enum TouchPhase { Began, Ended = 3 }
	public struct Touch {
		public int fingerId;
		public Vector2 position, deltaPosition;
		public TouchPhase phase;
	}
	public enum KeyCode { T = 116 }
	public class Gyroscope {
		public bool enabled;
		public Quaternion attitude = Quaternion.identity;
	}
	public static class Input {
		static readonly List<Touch> touchList = new List<Touch>();
		public static int touchCount => touchList.Count;
		public static Touch[] touches => touchList.ToArray();
		public static Touch GetTouch(int index) => touchList[index];
		public static Vector3 mousePosition;
		public static Gyroscope gyro { get; } = new Gyroscope();
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetKey(KeyCode key) => false;
		public static bool GetButtonUp(string buttonName) => false;
		public static float GetAxis(string axisName) => 0f;
	}

	public enum TouchScreenKeyboardType { Default }
	public class TouchScreenKeyboard {
		public static bool hideInput;
		public string text;
		public bool active = true, done, wasCanceled;
		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) => new TouchScreenKeyboard { text = text };
	}

	public static class SystemInfo {
		public static string deviceUniqueIdentifier = "stand-in-device-0001", deviceModel = "Stand-in", deviceName = "Stand-in";
	}

	public static class Social {
		public static SocialPlatforms.ILocalUser localUser { get; } = new SocialPlatforms.LocalUser();
	}
}

namespace UnityEngine.SocialPlatforms {
	public interface ILocalUser { void Authenticate(Action<bool> callback); }
	/// <summary>
	/// Always reports failure at once, unlike Unity, which first tries to sign the user in to the
	/// platform's game service.
	/// </summary>
	class LocalUser : ILocalUser { public void Authenticate(Action<bool> callback) { callback(false); } }
}
