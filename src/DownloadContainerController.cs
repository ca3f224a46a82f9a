/*
 * Switches a download panel's widgets between five layouts: before download, downloading, already
 * present, finished and failed. SetUI chooses between the already-present and pre-download
 * layouts. The pre-download layout builds a new progress bar from a Resources prefab and links it
 * to the bar's SurferCardDownloader. A failure shows the error text and returns to the
 * pre-download layout two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class DownloadContainerController : MonoBehaviour {

	public Text surferName;
	public Text error;
	public Toggle toggle;
	public Image download;
	
	public Slider progressbar;
	
	public AssetBundleVersion assetBundleVersion;

	public Button exit;

	public void SetUI(bool hasAsset)
	{
		if(hasAsset)
		{
			SetUIDownloadAlready();
		}
		else if(progressbar == null)
		{
			SetUIPreDownload();
		}
	}
	
	public void SetUIPreDownload(){
		gameObject.SetActive(true);
		surferName.enabled = false;
		download.gameObject.SetActive(true);
		download.enabled = true;
		
		CreateProgressBar();
		
		progressbar.gameObject.SetActive(false);
		progressbar.enabled = false;
		
		error.gameObject.SetActive(false);
		error.enabled = false;

		exit.interactable = true;
	}
	
	public void SetUIDownload(){
		gameObject.SetActive( true);
		download.gameObject.SetActive(false);
		surferName.enabled = true;
		download.enabled = false;
		
		progressbar.gameObject.SetActive( true);
		progressbar.enabled = true;
		
		error.gameObject.SetActive(false);
		error.enabled = false;

		// The exit button is disabled only during a download; every other layout enables it again.
		exit.interactable = false;
	}
	
	
	public void SetUIDownloadAlready(){
		gameObject.SetActive(false);
		surferName.enabled = true;
		download.gameObject.SetActive(false);
		download.enabled = false;
		
		error.gameObject.SetActive(false);
		error.enabled = false;

		exit.interactable = true;
	}
	
	public void SetUISuccessDownload(){
		gameObject.SetActive(false);
		surferName.enabled = true;
		download.gameObject.SetActive(false);
		download.enabled = false;
		toggle.isOn = true;
		toggle.interactable = true;
		error.gameObject.SetActive(false);
		error.enabled = false;

		exit.interactable = true;
	}
	
	public void SetUIErrorDownload(){
		error.gameObject.SetActive(true);
		error.enabled = true;
		// Invoke calls SetUIPreDownload by name after 2 seconds, which also replaces the progress
		// bar with a new one.
		Invoke("SetUIPreDownload", 2f);

		exit.interactable = true;
	}
	
	void CreateProgressBar()
	{
		// Any earlier bar is destroyed, so each new pre-download layout starts with a new one.
		if(progressbar != null)
		{
			Destroy(progressbar.gameObject);
		}
		progressbar = Instantiate(Resources.Load("Prefabs/Downloader/Progressbar", typeof(Slider))) as Slider;
		progressbar.transform.parent = gameObject.transform;
		
		// Placed 20 local units below the container's origin, with the scale reset to 1 after
		// reparenting.
		progressbar.transform.localPosition = new Vector3( 0, -20, 0 );

    	progressbar.transform.localScale = new Vector3( 1, 1, 1 );
		
		var barDownload = progressbar.GetComponent<SurferCardDownloader>();
		// A SurferCardDownloader on the prefab, if present, gets this container and the new bar.
		if(barDownload)
		{
			barDownload.downloadContainer = gameObject.GetComponent<DownloadContainerController>();
			barDownload.progressbar = progressbar;
		}
	}
	
	public Slider GetProgressBar()
	{
		return this.progressbar;
	}
}
