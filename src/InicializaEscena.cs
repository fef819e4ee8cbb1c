/*
 * A test screen drawn with OnGUI. One button downloads an asset bundle file from host + uri + file
 * through DownloadFile and shows its progress. Four other buttons clear Unity's cache and start
 * LoadAssetsBundle.LoadFile for assetName, one from the server URL and three from
 * persistentDataPath.
 */
using UnityEngine;
using System.IO;

public class InicializaEscena : MonoBehaviour {

	private DownloadFile downloadFile;
	private LoadAssetsBundle loadAssetBundle;
	
	public string host = "www.game-studio.example";
	private string uri = "/Unity";
	private string file = "mynameisjonas.unity3d";
	private string assetName = "my name is jonas";
	
	// Use this for initialization
	void Start () {
		// Both components are read from this GameObject; if either is missing, OnGUI throws when
		// it uses it.
		downloadFile = GetComponent<DownloadFile>();
		loadAssetBundle = GetComponent<LoadAssetsBundle>();
	}
	
	void OnGUI()
	{
		if (GUI.Button (new Rect(0, 0, Screen.width, 40), "Descargar Archivo")) {
			downloadFile.Download(host, uri, file);
		}
		// Redrawn on every OnGUI pass, so the label tracks the download as it runs.
		GUI.Label(new Rect(0, 45, Screen.width, 20), downloadFile.GetProgress());
		
		if (GUI.Button (new Rect(0, 70, Screen.width, 40), "cargar desde el servidor")) {
			// Limpiamos la caché, si queremos
			Caching.CleanCache();
			
			// Cargamos el archivo
			string url = "http://" + host + uri + "/" + file;
			StartCoroutine(loadAssetBundle.LoadFile(url, assetName));
		}
		if (GUI.Button (new Rect(0, 115, Screen.width, 40), "cargar desde el dispositivo v1")) {
			// Limpiamos la caché, si queremos
			Caching.CleanCache();
			
			// Cargamos el archivo
			string url = Path.Combine (Application.persistentDataPath, file) ;
			StartCoroutine(loadAssetBundle.LoadFile(url, assetName));
		}
		if (GUI.Button (new Rect(0, 160, Screen.width, 40), "cargar desde el dispositivo v2")) {
			// Limpiamos la caché, si queremos
			Caching.CleanCache();
			
			// Cargamos el archivo
			string url = "file://" + Path.Combine (Application.persistentDataPath, file);
			StartCoroutine(loadAssetBundle.LoadFile(url, assetName));
		}
		if (GUI.Button (new Rect(0, 205, Screen.width, 40), "cargar desde el dispositivo v3")) {
			// Limpiamos la caché, si queremos
			Caching.CleanCache();
			
			// Cargamos el archivo
			string url = "file://" + Application.persistentDataPath + "/" + file;
			StartCoroutine(loadAssetBundle.LoadFile(url, assetName));
		}
	}

	void Update () {

	}
}
