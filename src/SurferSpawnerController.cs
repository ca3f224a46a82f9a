using UnityEngine;

public class SurferSpawnerController : MonoBehaviour
{
   private SurferController _currentSurfer;

   public GameObject _surfer;
   
    // Start is called before the first frame update
    void Start()
    {
        GameObject objSurfer;
        if (_surfer == null) {
            objSurfer = Instantiate(GameManager.Instance.CurrentSurferPrefab);
        }else {
            objSurfer = Instantiate(_surfer);
        }

        // Temporario para a surfista sempre existir na cena do Gameplay
        // mesmo sem fazer o tutorial nem interagir com a loja
        if (GameManager.Instance.GoSurfSave.IsFinalTutorialFinished && GameManager.Instance.GoSurfSave.IsItemSequenceGuidedTutorialFinished) {
            objSurfer.transform.position = this.transform.position;
        }else {
            Vector3 pos = this.transform.position;
            pos.x = -5f;
            pos.y = 3f;
            objSurfer.transform.position = pos;    
        }
        

        objSurfer.name = "Surfer";

        _currentSurfer = objSurfer.GetComponent<SurferController>();
        GameManager.Instance.CurrentSurfer = _currentSurfer;
    }
}
