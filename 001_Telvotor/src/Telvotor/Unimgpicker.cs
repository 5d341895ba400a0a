/*
 * Forwards image-pick requests to an Android picker and relays results passed to OnComplete and
 * OnFailure to subscribers of Completed and Failed. Start sets instance, so instance is null
 * before Start runs.
 */
using UnityEngine;

namespace Telvotor
{
	public class Unimgpicker : MonoBehaviour
{

    public delegate void ImageDelegate(string path);

    public delegate void ErrorDelegate(string message);

    public 	static Unimgpicker instance; 
		/// <summary>
		/// The picker is always the Android implementation, whatever the platform.
		/// </summary>
		IPicker picker = new PickerAndroid();
        public event ImageDelegate Completed;
        public event ErrorDelegate Failed;

	void Start(){
		instance = this;
	}

        public void Show(string title, string outputFileName, int maxSize) {
            picker.Show(title, outputFileName, maxSize);
        }

        void OnComplete(string path) {
            // The null check skips the call when nothing is subscribed.
            if (Completed != null) {
                Completed(path);
            }
        }

        void OnFailure(string message) {
            if (Failed != null) {
                Failed(message);
            }
        }
    }
}
