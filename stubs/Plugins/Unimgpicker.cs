// Stand-in for Unimgpicker's native image pickers: plain, never reports a picked image.
public interface IPicker {
	void Show(string title, string outputFileName, int maxSize);
}
public class PickerAndroid : IPicker {
	public void Show(string title, string outputFileName, int maxSize) { }
}
