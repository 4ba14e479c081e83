/*
 * One entry in the puzzle list: clicking it stores its puzzle id in the shared globals and opens
 * the scene at build index 2.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class controlCrucigramaItem : MonoBehaviour
{
    private controlGlobals globals;

    public int crucigrama;
    public int rows;
    public int cols;

    void Start()
    {
        globals = GameObject.Find("BasicGlobalVariable").GetComponent<controlGlobals>();
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void clickOnCrucigrama()
    {
        globals.idCrucigrama = crucigrama;
        SceneManager.LoadScene(2);
    }
}
