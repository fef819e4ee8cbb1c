using UnityEngine;
using System.Collections;

public class LoadAssetsBundle : MonoBehaviour {

	public IEnumerator LoadFile(string BundleURL, string AssetName) {

		// Start a download of the given URL
		using (WWW www = new WWW (BundleURL)) {
			// Wait for download to complete
			yield return www;
			// Load and retrieve the AssetBundle
			if (www.error != null)
				throw new System.Exception ("WWW download had an error : " + www.error);
			
			var bundle = www.assetBundle;
			AudioClip clip = bundle.Load(AssetName, typeof(AudioClip)) as AudioClip;
			// This needs an AudioSource on the same GameObject.
			audio.clip = clip;
			audio.Play ();

			// Unload the AssetBundles compressed contents to conserve memory
			bundle.Unload (false);
		} // memory is freed from the web stream (www.Dispose() gets called implicitly)
	}

}
