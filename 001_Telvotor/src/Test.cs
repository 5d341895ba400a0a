/*
 * Loads an asset bundle from a file, instantiates its first asset and writes the main texture of
 * that object's first material as a PNG beside the file. The texture is copied through a temporary
 * render texture so its pixels can be read back even if the source texture itself is not readable.
 * LoadFiele is a coroutine, so it runs only when started with StartCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Test : MonoBehaviour {

	public Texture2D texture;
	public Texture2D elo;
	public GameData gamedata = new GameData ();

    void OnGUI() {
		

	}

    void Start() { }

    IEnumerator LoadFiele(string path) {
        // The whole file is read synchronously into memory; only the bundle decoding is
        // asynchronous.
        AssetBundleCreateRequest request = AssetBundle.LoadFromMemoryAsync(System.IO.File.ReadAllBytes(path));
        yield return request;

        AssetBundle bundle = request.assetBundle;

        // if the bundle loaded, proceed further
        if (request.assetBundle != null) {

            try {
                //store all the asset names
                string[] names = bundle.GetAllAssetNames();

                // instantiate the asset i.e. make it a game object with all components



                Object o = bundle.LoadAsset(names[0]);
                // Expects the first asset to be a GameObject carrying GameFish; otherwise a null
                // reference is thrown and the catch logs it, as it also does when the bundle has
                // no assets.
                GameFish fish = (GameObject.Instantiate(o, Vector3.zero, Quaternion.identity) as GameObject).GetComponent<GameFish>();
                texture = fish.bundle.skinn ().materials [0].mainTexture as Texture2D;


                Texture2D texture2d = new Texture2D(texture.width, texture.height);
                RenderTexture renderTex = RenderTexture.GetTemporary(
                texture.width,
                texture.height,
                0,
                RenderTextureFormat.ARGB32,
                RenderTextureReadWrite.Linear);

            Graphics.Blit(texture, renderTex);
            // ReadPixels reads from the active render target, so the copy is made active and the
            // previous target is restored afterwards.
            RenderTexture previous = RenderTexture.active;
            RenderTexture.active = renderTex;
            Texture2D readableText = new Texture2D(texture.width, texture.height);
            readableText.ReadPixels(new Rect(0, 0, renderTex.width, renderTex.height), 0, 0);
            readableText.Apply();
            RenderTexture.active = previous;
            RenderTexture.ReleaseTemporary(renderTex);
            Debug.Log(path);
            // For example, the path /data/fish produces /data/fish.png.
            System.IO.File.WriteAllBytes(path + ".png", readableText.EncodeToPNG());
            }
            catch (System.Exception e) {
                Debug.LogError(e);
            }
        }

    }

	void Update (){
		
	}



}
