/*
 * Glides this object toward a point one unit past the assigned target on world z, keeping its own
 * height, and turns it to face the target, only during gameplay.
 */
using UnityEngine;

public class GyroboAI : MonoBehaviour
{
    #region Variables
    [ SerializeField ] private Animator animatorGyro;
    [ SerializeField ] private float speed = 1;
    private Transform gyro;

    #endregion

    #region Public functions
    public void SetGyro(Transform gyro)
    {
        // Null is ignored, so the previous target stays.
        if (gyro != null)
        {
            this.gyro = gyro;
        }
    }

    public void SetActiveDeactiveGyrobo(bool set)
    {
        gameObject.SetActive(set);
    }
    #endregion

    #region Unity functions
    private void Update()
    {
        if (gameObject.activeInHierarchy && SingletonMonoBehaviour<GameplayManager>.Instance.IsGameplay())
        {
            if (gyro != null)
            {
                // Lerp clamps this at 1; at speed 1 and 50 fps, each frame closes 2% of the
                // remaining gap.
                float spd = speed * Time.deltaTime;

                transform.position = Vector3.Lerp(transform.position, new Vector3(gyro.position.x, transform.position.y, gyro.transform.position.z + 1), spd);

                transform.LookAt(gyro);
            }
        }
    }
    #endregion
}
