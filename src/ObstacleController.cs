/*
 * Explode spawns the explosion prefab at _explosionPoint, or at this object when none is set. It
 * parents the explosion to the obstacle root's parent so it outlives the root, then destroys the
 * root 0.1 seconds later through Invoke.
 */
using UnityEngine;

public class ObstacleController : MonoBehaviour
{

    public SurfMission.ObstacleType _name;
    public SurfMission.SurferType _surferName;
    public Transform _explosionPoint;
    public GameObject _explosionPrefab;
    public GameObject _obstacleRoot;

    public void Explode()
    {
        var explosion = Instantiate(_explosionPrefab);
        if (_explosionPoint != null)
        {
            explosion.transform.position = _explosionPoint.position;
        }
        else
        {
            explosion.transform.position = this.transform.position;
        }
        explosion.transform.parent = _obstacleRoot.transform.parent;

        Invoke("DestroyObstacle", 0.1f);
    }

    private void DestroyObstacle()
    {
        Destroy(_obstacleRoot);
    }
}    
