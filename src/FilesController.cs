/*
 * Loads text files into three string fields through coroutines, and saves text to the app's
 * writable data folder. Each reader must be run with StartCoroutine, and its field holds the text
 * only after the coroutine finishes. ReadFile prefers a copy saved by SaveTextFile in
 * persistentDataPath and otherwise falls back to the shipped file in streamingAssetsPath. The
 * other two readers read only the shipped copy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;

public class FilesController : MonoBehaviour {
	
	[SerializeField] [HideInInspector] private string m_Response = string.Empty;
	[SerializeField] [HideInInspector] private string m_Response2 = string.Empty;
	[SerializeField] [HideInInspector] private string m_ResponseUpdate = string.Empty;
	
	public string response{
		get{return m_Response;}
		set { if (m_Response != value) { m_Response = value; }}
	}
	public string response2{
		get{return m_Response2;}
		set { if (m_Response2 != value) { m_Response2 = value; }}
	}
	public string responseUpdate{
		get{return m_ResponseUpdate;}
		set { if (m_ResponseUpdate != value) { m_ResponseUpdate = value; }}
	}

	//Método utilizado para ler o arquivo
	public IEnumerator ReadFile(string textFile) {
		string filePath = Path.Combine(Application.persistentDataPath, textFile);
		// check if file exists in Application.persistentDataPath
		if(!File.Exists(filePath)){
			filePath = Path.Combine(Application.streamingAssetsPath, textFile);
		}else{
			filePath = "file://"+filePath;
		}

		if (filePath.Contains("://")){
			WWW www = new WWW(filePath);
			yield return www;
			m_Response = www.text;
		}else{
			m_Response = File.ReadAllText(filePath);
		}
	}

	//Método utilizado para ler o arquivo no path: Assets
	public IEnumerator ReadFile2(string textFile) {
		string filePath = Path.Combine(Application.streamingAssetsPath, textFile);

		if (filePath.Contains("://")){
			WWW www = new WWW(filePath);
			yield return www;
			m_Response2 = www.text;
		}else{
			m_Response2= File.ReadAllText(filePath);
		}
	}

	//Método utilizado para ler o arquivo com os dados das fases
	public IEnumerator UpdateFileLevels(string textFile) {
		string filePath = Path.Combine(Application.streamingAssetsPath, textFile);
		
		if (filePath.Contains("://")){
			WWW www = new WWW(filePath);
			yield return www;
			m_ResponseUpdate = www.text;
		}else{
			m_ResponseUpdate = File.ReadAllText(filePath);
		}
	}
	
	//Método para salvar
	public void SaveTextFile(string text, string fileName){
		string filePath = Path.Combine(Application.persistentDataPath, fileName);
		// A StreamWriter opened with a path overwrites any existing file of that name.
		StreamWriter sw = new StreamWriter(filePath);
		sw.Write(text);
		sw.Flush();
		sw.Close();
	}
}
