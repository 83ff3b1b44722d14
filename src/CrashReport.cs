/*
 * Collects the Unity log messages it receives into one string, newest first. On each exception it
 * writes the whole collection to CrashReport/log.txt under the data folder, replacing the file.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

using System;

public class CrashReport : MonoBehaviour
{

	private string debugText;

	void Awake ()
	{
		Application.RegisterLogCallback (CaptureLog);
	}

	void CaptureLog (string condition, string stacktrace, LogType type)
	{
		string addInfo = "------------------------------------------------------------------------------\r\n";
		// Each new entry goes in front of the earlier text; on the first call debugText is null,
		// which string concatenation treats as empty.
		debugText = addInfo + type.ToString () + " " + Time.realtimeSinceStartup + "\r\n" + condition + "\r\n" + stacktrace + debugText;
		//运行时异常同步写入日志
		if (type == LogType.Exception) {
			if (!Directory.Exists (Application.dataPath + "/CrashReport/")) {
				Directory.CreateDirectory (Application.dataPath + "/CrashReport/");
			}	
			File.WriteAllText (Application.dataPath + "/CrashReport/log.txt", debugText);		
			if (!Application.isEditor) {
				SomethingReallyBadHappened ();
			}
		}
	}

	public string GetTimeNow ()
	{
		System.DateTime dateTimeNow = System.DateTime.Now;
		// The parts are joined with hyphens and are not zero-padded.
		return dateTimeNow.Year + "-" + dateTimeNow.Month + "-" + dateTimeNow.Day + "-" + dateTimeNow.Minute + "-" + dateTimeNow.Second;
	}

	void SomethingReallyBadHappened ()
	{
	}


}
