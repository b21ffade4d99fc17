/*
 * Downloads one URL at a time into Application.persistentDataPath on a background thread. It
 * writes into a file with the ".downloadtemp" suffix and renames it to the requested name only
 * once the byte count reaches the expected total. A leftover temp file is resumed with an HTTP
 * Range request that starts at its current length. The worker thread writes the progress,
 * completion and error fields, and the caller polls them: call StartDownloadFile, watch
 * bDownloading and fDownloadPercent, then read bDownloadComplete and strError once bDownloading
 * turns false.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

using System.Net;

using UnityEngine;

using System.Net.Security;
using System.Security.Cryptography.X509Certificates;


public class SCDownloader
{
	private const string m_strTempFileExtension = ".downloadtemp";

	private bool m_bDownloading = false;
	private bool m_bDownloadComplete = false;
	private FileStream m_fileStream = null;
	private long m_nFileLength = 0;

	private string m_strUrl = string.Empty;
	private string m_strFileName = string.Empty;
	private string m_strDataPath = string.Empty;

	/// <summary>
	/// Expected total byte count; it starts at 1 rather than 0 so the progress ratio never divides
	/// by zero before a length is known.
	/// </summary>
	private long m_nFileMax = 1;

	private string m_strError = string.Empty;

	private static bool s_bInitialized = false;

	public SCDownloader()
	{
		// ServicePointManager's validation callback applies to the whole application, so the
		// static flag installs it only once, on the first instance created.
		if (!s_bInitialized)
		{
			ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(Validator);
			s_bInitialized = true;
		}
		m_strDataPath = Application.persistentDataPath + "//";
	}

	public static bool Validator(object sender, X509Certificate certificate, X509Chain chain,
                                      SslPolicyErrors sslPolicyErrors)
	{
		// A certificate with no policy errors passes. Otherwise one whose subject contains the
		// fixed host name below is accepted whatever the errors, and any other is rejected after
		// each chain status is logged.
		if (sslPolicyErrors == SslPolicyErrors.None)
			return true;

		if (certificate.Subject.Contains("dl.dropboxusercontent.com"))
		{
			return true;
		}

		for (int i = 0; i < chain.ChainStatus.Length; i++)
		{
			Debug.Log("Chain Status - " + chain.ChainStatus[i].Status.ToString() + " - " + chain.ChainStatus[i].StatusInformation);
		}

		return false;

		
	}

	~SCDownloader()
	{

	}

	public bool Reset()
	{
		// Refused while the worker thread runs, since that thread still writes these fields.
		if (!m_bDownloading)
		{
			m_fileStream = null;
			m_nFileMax = 1;
			m_nFileLength = 0;
			m_bDownloadComplete = false;
			m_strError = string.Empty;

			return true;
		}

		return false;
	}

	public bool StartDownloadFile(string strURL, string strFileName)
	{
		if (m_bDownloading)
			return false;

		Reset();

		m_strUrl = strURL;
		m_strFileName = strFileName;

		DownloadFile();

		return true;
	}

	private void DownloadFile()
	{
		m_bDownloadComplete = false;

		// Set before the thread starts so that a second StartDownloadFile call made in the
		// meantime is refused.
		m_bDownloading = true;

		Thread thread = new Thread(DownloadFileProc);
		thread.Start();
	}

	private void DownloadFileProc()
	{
		m_fileStream = null;
		long nDownLoadLastFileLength = 0;

		Debug.Log("Start Downloading");

		if (!Directory.Exists(m_strDataPath))
			Directory.CreateDirectory(m_strDataPath);

		string strFullPath = m_strDataPath + m_strFileName;

		Debug.Log("full path = " + strFullPath);

		// 파일이 존재하는지 체크
		if (File.Exists(strFullPath))
		{
			Debug.Log("File Exist - Return");
			m_bDownloadComplete = true;
			m_bDownloading = false;

			return;
		}
		// Temp 파일이 존재하는지 체크
		else if (File.Exists(strFullPath + m_strTempFileExtension))
		{
			Debug.Log("File Exist - Loading");
			// OpenWrite opens at position 0, so seeking by the file length from the current
			// position lands at the end; that length becomes the resume offset.
			m_fileStream = File.OpenWrite(strFullPath + m_strTempFileExtension);

			nDownLoadLastFileLength = m_fileStream.Length;
			m_fileStream.Seek(nDownLoadLastFileLength, SeekOrigin.Current);
		}
		else
		{
			Debug.Log("File Create");

			try
			{
				m_fileStream = new FileStream(strFullPath + m_strTempFileExtension, FileMode.Create);
			}
			catch (Exception e)
			{
				m_bDownloading = false;
				m_strError = e.Message;

				Debug.Log("Stream Exception : " + e.Message);

				return;
			}
		}

		try
		{
			HttpWebRequest request = WebRequest.Create(m_strUrl) as HttpWebRequest;

			if (nDownLoadLastFileLength > 0)
			{
				request.AddRange(nDownLoadLastFileLength);
			}

			WebResponse response = request.GetResponse();
			Stream sr = response.GetResponseStream();

			// ContentLength counts only the bytes sent in this response, so the saved bytes are
			// added back: 4000 saved plus a 6000-byte response gives 10000. An unknown length (-1)
			// leaves the value at 1 until the read loop ends.
			m_nFileMax = (response.ContentLength > 0) ? nDownLoadLastFileLength + response.ContentLength : 1;

			Debug.Log("Download File Max - " + m_nFileMax);

			byte[] buffer = new byte[512];//loops 512= 0.5kb
			int nReadsize = sr.Read(buffer, 0, buffer.Length);

			while (nReadsize > 0)
			{
				m_fileStream.Write(buffer, 0, nReadsize);

				m_nFileLength = m_fileStream.Length;

				nReadsize = sr.Read(buffer, 0, buffer.Length);
			}

			// Without a length, the body read to its end is the whole file.
			if (response.ContentLength <= 0)
				m_nFileMax = m_nFileLength;
			response.Close();

			// Only an exact match counts as complete; a short body leaves the temp file in place
			// to be resumed next time.
			m_bDownloadComplete = (m_nFileLength == m_nFileMax);

			m_fileStream.Flush();
			m_fileStream.Close();
			m_fileStream = null;

			if (m_bDownloadComplete)
			{
				File.Move(strFullPath + m_strTempFileExtension, strFullPath);
			}
		}
		catch (Exception e)
		{
			// A failure mid-read keeps the partial temp file, so a later StartDownloadFile with
			// the same name resumes from it.
			m_bDownloadComplete = (m_nFileLength == m_nFileMax);

			if (m_fileStream != null)
				m_fileStream.Close();
			m_fileStream = null;

			m_strError = e.Message;

            Debug.Log("DownloadFile Exception : " + e.Message);

			m_bDownloading = false;
		}

		m_bDownloading = false;
	}

	public bool bDownloadComplete { get { return m_bDownloadComplete; } }
	public bool bDownloading { get { return m_bDownloading; } }

	/// <summary>
	/// Ratio from 0 to 1, not a percentage; for example, 2500 of 10000 bytes gives 0.25.
	/// </summary>
	public float fDownloadPercent { get { return (1.0f * nFileLength / nMaxFileLength); } }

	public long nMaxFileLength { get { return (m_nFileMax > 0) ? m_nFileMax : 1; } }
	public long nFileLength { get { return m_nFileLength; } }

	public string strError { get { return m_strError; } }
}
