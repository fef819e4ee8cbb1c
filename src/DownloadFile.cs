/*
 * Downloads one file over plain HTTP on port 80 into the persistent data folder and reports
 * progress as text. Download sends a GET request, reads the response header, takes the body length
 * from Content-Length, opens the local file and starts IniciaDescarga, which copies the body
 * across frames. The socket, streams, counters and download_state are fields shared by these steps
 * and read by GetProgress.
 */
using UnityEngine;
using System.Collections; 
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Net.Sockets;

public class DownloadFile : MonoBehaviour
{

	uint contentLength = 0;
	int n = 0;
	int read = 0;

	NetworkStream networkStream;
	FileStream fileStream;

	Socket client;

    /// <summary>
    /// Start replaces 100 with the idle code; until then GetProgress matches no branch and returns
    /// an empty string.
    /// </summary>
    int download_state = 100;
    int download_state_inactivo = 101;
    int download_state_activo = 102;
    int download_state_finalizado = 103;

    string progress = string.Empty;

	// Use this for initialization
	void Start ()
	{
        download_state = download_state_inactivo;		
	}

	/*
	 * host = hasta el final del nombre de dominio
	 * uri = el directorio completo, puede estar en dos o mas niveles
	 * file = archivo que se desea descargar
	 */
	public void Download (string host, string uri, string file)
	{
		string localPath = ResolveLocalPath (file);
		uri = uri + "/" + file;
		String requestString = "GET " + uri.Replace (" ", "%20") + " HTTP/1.1\r\n"
								+	"Host: " + host + "\r\n"
								+	"User-Agent: undefined\r\n"
								+	"Connection: close\r\n\r\n";
		Debug.Log (requestString);


		client = new Socket (AddressFamily.InterNetwork,
												 SocketType.Stream,
												 ProtocolType.IP);
		// If any step here throws, the socket is closed and the exception goes to the caller, so
		// the coroutine never starts.
		try {
			client.Connect (host, 80);
			networkStream = new NetworkStream (client);

			byte[] bytesToSend = Encoding.Default.GetBytes (requestString);
			networkStream.Write (bytesToSend, 0, bytesToSend.Length);

			BinaryReader br = new BinaryReader (networkStream, Encoding.Default);
			String responseHeader = string.Empty;
			String temp;

			// Each pass reads one line up to '\r' and discards the following '\n'; the empty line
			// after the headers ends the loop at the first body byte.
			do {

				temp = string.Empty;

				char ch;

				while (true) {
					ch = br.ReadChar ();
					if (ch == '\r')
						break;
					temp += ch;
				}
				ch = br.ReadChar ();
				responseHeader += temp + "\r\n";

			} while (temp.Length > 0);

			Debug.Log (responseHeader);

			var contentLengthRegEx = new Regex (@"(?<=Content-Length:\s)\d+", RegexOptions.IgnoreCase);
			// A header "Content-Length: 5120" gives 5120; with no such header the match is empty
			// and Parse throws into the catch.
			contentLength = UInt32.Parse (contentLengthRegEx.Match (responseHeader).Value);

			fileStream = new FileStream (localPath, FileMode.Create);
		} catch {
			client.Close ();
			throw;
		}

        download_state = download_state_activo;
		StartCoroutine (IniciaDescarga ());
	}

	private static string ResolveLocalPath (string file)
	{
		string basePath = Path.GetFullPath (Application.persistentDataPath);
		// For example, "../x.dat" resolves outside basePath and is rejected; the trailing
		// separator in prefix stops a sibling folder whose name starts with basePath from passing.
		string fullPath = Path.GetFullPath (Path.Combine (basePath, file));
		string prefix = basePath.EndsWith (Path.DirectorySeparatorChar.ToString ()) ? basePath : basePath + Path.DirectorySeparatorChar;
		if (!fullPath.StartsWith (prefix, StringComparison.Ordinal))
			throw new ArgumentException ("File must stay within the local storage folder.", "file");
		return fullPath;
	}

	IEnumerator IniciaDescarga ()
	{
		byte[] buffer = new byte[4096];
		n = 0;

		try {
			// Polling with a zero timeout keeps the frame from blocking; the loop checks again
			// every 0.1 seconds.
			while (n < contentLength) {
				// Readable when data came, or when the server closed the connection (Read then gives 0).
				if (client.Poll (0, SelectMode.SelectRead)) {
					read = networkStream.Read (buffer, 0, buffer.Length);
					if (read == 0)
						yield break;
					n += read;
					fileStream.Write( buffer, 0, read );
				} 

	            progress = "Downloaded: " + n + " of " + contentLength + " bytes ...";
				Debug.Log ("Downloaded: " + n + " of " + contentLength + " bytes ...");
				yield return new WaitForSeconds(0.1f);
			}
		} finally {
			// Runs after the loop ends, after a read of 0 and after an exception.
			fileStream.Flush( );
			fileStream.Close( );
			client.Close( );
		}

        download_state = download_state_finalizado;
	}

    public string GetProgress()
    {
        string out_progreso = string.Empty;

		if(download_state == download_state_inactivo)
		{
			out_progreso = "Aun no hay archivos descargando";
		}
		else if( download_state == download_state_activo )
		{
			out_progreso = progress;
		}
		else if( download_state == download_state_finalizado )
		{
			out_progreso = "Descarga finalizada";
		}

        return out_progreso;
    }
}
