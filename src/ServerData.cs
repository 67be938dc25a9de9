/*
 * Brings the local video catalogue up to date with the server. LoadDatabase starts a coroutine
 * that asks info.php for a timestamp and a version, and only when the version differs from
 * Manager.User.Version requests videos.php with a token built from Salt and the timestamp. The
 * reply is split into rows and columns, each row with a positive ID becomes a TableVideo in
 * Manager.Database, and after Manager.SaveDB completes the new version is stored so later calls
 * skip the download. Loading shows or hides the loading panel together with its flag.
 */
using UnityEngine;
using System.Collections;

public class ServerData : MonoBehaviour {
    public string Salt;
    public string Website;
    public iManager Manager;
    public GameObject PanelLoading;

	/// <summary>
	/// Loading keeps this flag and PanelLoading's visibility together; set the property, not the
	/// field.
	/// </summary>
	private bool _loading;

	public bool Loading{
		get{ return _loading; }
		set{ 
			_loading = value; 
			PanelLoading.SetActive(_loading);
        }
	}

	public Coroutine LoadDatabase() {
		// Returning the Coroutine lets a caller yield on it until the whole update has finished.
		return StartCoroutine(loadDatabaseRoutine());
	}
    
    private IEnumerator loadDatabaseRoutine() {
        WWW info = new WWW(Website + "/info.php");
        yield return info;
        if(info.error == null) {
            // The info reply is "timestamp|version"; only the first two fields are used.
            string[] raw = info.text.Split('|');
            string timestamp = raw[0], version = raw[1];
            if(!string.IsNullOrEmpty(timestamp) && !string.IsNullOrEmpty(version)) {
                if(Manager.User.Version != version) {
                    long ct = 0;                   
                    // An unparsable timestamp falls back to the device clock for Clock.ServerUnix,
                    // though the raw text still goes into the token below.
                    if(!long.TryParse(timestamp, out ct)) ct = Clock.LocalUnix;
                    Clock.ServerUnix = ct;
                    // The token is the timestamp and an MD5 digest of Salt plus timestamp, joined
                    // by "~" and passed through HashGenerator.Encrypt.
                    string digest = HashGenerator.MD5(Salt + string.Empty + timestamp);
                    string hash = HashGenerator.Encrypt(timestamp + "~" + digest);
                    string url = Website + "/videos.php?info=" + hash;
                    WWW load = new WWW(url);
                    yield return load;
                    if(load.error == null) {
                        string txt = load.text;
                        // Newlines are stripped so only "|" separates rows and "~" separates
                        // columns.
                        txt = txt.Replace("\n", string.Empty);
                        if(!string.IsNullOrEmpty(txt)) {
                            string[] rows = txt.Split('|');
                            // A reply with a single row leaves the database as it was and the
                            // version unstored, so the next call tries again.
                            if(rows.Length > 1) {
                                Manager.Database.Clear();
                                foreach(string row in rows) {
                                    // Columns in order: ID, parent category, child category,
                                    // minimum age, maximum age, language, and the video reference
                                    // decoded with HashGenerator.Decrypt.
                                    string[] column = row.Split('~');
                                    if(!string.IsNullOrEmpty(column[0])) {
                                        int id = 0;
                                        int.TryParse(column[0], out id);
                                        // Rows whose ID is missing, unparsable or not positive are
                                        // skipped.
                                        if(id > 0) {
                                            TableVideo vid;
                                            if(Manager.Database.TryGetValue(id, out vid)) {
                                                vid.Category.Parent = column[1];
                                                vid.Category.Child = column[2];
                                                int min = 0;
                                                // An unparsable age becomes 14, the same as
                                                // TableVideo's default.
                                                if(!int.TryParse(column[3], out min)) min = 14;
                                                vid.MinAge = min;
                                                int max = 0;
                                                if(!int.TryParse(column[4], out max)) max = 14;
                                                vid.MaxAge = max;
                                                vid.Language = column[5];
                                                vid.Youtube = HashGenerator.Decrypt(column[6]);
                                            }
                                            else {
                                                vid = new TableVideo();
                                                vid.ID = id;
                                                vid.Category.Parent = column[1];
                                                vid.Category.Child = column[2];
                                                int min = 0;
                                                if(!int.TryParse(column[3], out min)) min = 14;
                                                vid.MinAge = min;
                                                int max = 0;
                                                if(!int.TryParse(column[4], out max)) max = 14;
                                                vid.MaxAge = max;
                                                vid.Language = column[5];
                                                vid.Youtube = HashGenerator.Decrypt(column[6]);
                                                Manager.Database.Add(id, vid);
                                            }
                                        }
                                    }
                                }
                                // The version is written only after SaveDB completes; a failed
                                // request or empty reply leaves it unchanged, so the download is
                                // retried on the next call.
                                yield return Manager.SaveDB();
                                Manager.User.Version = version;
                            }
                        }
                    }
                }
            }
        }
    }
}
