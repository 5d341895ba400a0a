// Stand-in for FantomLib's Android plug-in (native dialogs): plain, shows nothing, keeps the last dialog's title.
namespace FantomLib {
	public static class AndroidPlugin {
		public static string shown;
		public static void ShowDialog(string title, string message, string callbackGameObject, string callbackMethod, string resultMessage, string okCaption, string style) { shown = title; }
	}
}
