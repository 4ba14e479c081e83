/*
 * Startup scene script: it fetches the shared globals and goes straight to build index 1.
 * loadInitialData is a separate path that posts the device id, an app id and the platform to a
 * server, and through a coroutine opens the same scene only if the request succeeds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class controlStart : MonoBehaviour {

    public string load_initial_data_url = "http://www.apps.example/Apps/Crosswords/API/get_initial_values.php";
    WWW www;
    private controlGlobals globals;

    // Use this for initialization
    void Start ()
    {
        globals = GameObject.Find("BasicGlobalVariable").GetComponent<controlGlobals>();
        SceneManager.LoadScene(1);
    }
	
	// Update is called once per frame
	void Update ()
    {

	}
    
    public void loadInitialData()
    {
        String device_id;
        String app_id;
        String platform_id = "android";

        device_id = SystemInfo.deviceUniqueIdentifier;
        app_id = "YOUR_APP_ID";

        var form = new WWWForm();
        form.AddField("did", device_id);
        form.AddField("aid", app_id);
        form.AddField("pid", platform_id);

        www = new WWW(load_initial_data_url, form);
        
        StartCoroutine(WaitForRequest(www));
    }

    private IEnumerator WaitForRequest(WWW www)
    {

        // Yielding the request suspends the coroutine until the download finishes.
        yield return www;

        if (www.error == null)
        {
            SceneManager.LoadScene(1);
        }
        else
        {
            // On failure the scene stays and only the error is logged.
            Debug.Log("WWW Error: " + www.error);
        }
    }
}
