/*
 * Drives the 3D gyro preview scene by switching between the home, manage and convert camera
 * setups. DisplayGyro loads gyro prefabs asynchronously from Resources and shows them in one of
 * two containers. In the main container each instance is cached by ID and reused; in the convert
 * container a fresh instance is built each time, with effects and a delayed reveal. LoadGameObject
 * writes its request into a shared field that DisplayGyro reads right after starting it. Other
 * methods hand out the faced-gyro objects, target marker and death effect for use elsewhere.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Gyro3DView : MonoBehaviour
{
    [SerializeField]
    Transform gyroContainer;
    [SerializeField]
    Transform convertGyroContainer;
    [SerializeField]
    GameObject cameraArena;
    [SerializeField]
    GameObject targetGyroPosition;
    ResourceRequest resourceRequest;
    GameObject activeGyro;
    GameObject buildedGyro;
    [SerializeField]
    GameObject preview;
    [SerializeField]
    GameObject mainCameraGameObject;
    [SerializeField]
    GameObject home;
    [SerializeField]
    GameObject playerGyroFacedBasicAttack;
    [SerializeField]
    GameObject playerGyroFaced;
    [SerializeField]
    GameObject playerGyroFacedSkill;
    [SerializeField]
    ParticleSystemRenderer[] playerGyroFacedParticle;
    public Material[] playerGyroFacedMaterial;

    [SerializeField]
    GameObject enemyGyroFaced;
    [SerializeField]
    ParticleSystemRenderer[] enemyGyroFacedParticle;
    public Material[] enemyGyroFacedMaterial;
    public MainCamera mainCamera;
    public Camera theCamera;
    public GameObject[] arena;

    /// <summary>
    /// Holds the menu 0 display instances keyed by gyro detail ID; entries are only toggled active,
    /// never removed here.
    /// </summary>
    [SerializeField]
    Dictionary<string, GameObject> loadedGyros = new Dictionary<string, GameObject>();

    /// <summary>
    /// Together with lastMenu, this remembers the last request so DisplayGyro ignores a repeat of
    /// the same ID and menu; lastMenu starts at -1 so the first call with menu 0 or 1 runs.
    /// </summary>
    string lastGyro;
    int lastMenu = -1;

    [SerializeField]
    GameObject destroyGyroFx;
    [SerializeField]
    ParticleSystem[] converVfx;
    [SerializeField]
    ParticleSystem[] evoVfx;
    [SerializeField]
    GameObject homeFx;
    [SerializeField]
    GyroboAI gyrobo;
    public string GetGyroIdLast()
    {
        return lastGyro;
    }
    public GameObject GetArenaCamera()
    {
        return cameraArena;
    }
    public GyroboAI GetGyroboAI()
    {
        return gyrobo;
    }

    public GameObject GetGyroContainer()
    {
        return gyroContainer.gameObject;
    }

    public GameObject GetGyroContainerConvert()
    {
        return convertGyroContainer.gameObject;
    }

    public GameObject GetDeathFx()
    {
        return destroyGyroFx;
    }

    /// <summary>
    /// Hides the gyrobo, starts an endless 7-second Y spin of the arena camera, resets to the home
    /// preview and places the target marker 2.5 units out along local Z.
    /// </summary>
    private void Start()
    {
        SingletonMonoBehaviour<UIManager>.Instance.GetGyro3dView().GetGyroboAI().SetActiveDeactiveGyrobo(false);

        LeanTween.rotateY(cameraArena.gameObject,360,7).setFrom(new Vector3(360,360,-100)).setRepeat(-1);

        SetHomePreview();
        SetTargetDistance(2.5f);
        // Reads the material of the first four particle renderers on each side into the public
        // arrays, so the faced-gyro effects can be reached later through them.
        playerGyroFacedMaterial = new Material[5];
        for (int i=0;i<4;i++)
        {
            playerGyroFacedMaterial[i] = playerGyroFacedParticle[i].material;
        }
        enemyGyroFacedMaterial = new Material[4];
        for (int i=0;i<4;i++)
        {
            enemyGyroFacedMaterial[i] = enemyGyroFacedParticle[i].material;
        }


    }

    public void DestroyBuildedGyro()
    {
        if (buildedGyro != null)
        {
            Destroy(buildedGyro);
            buildedGyro = null;
        }
    }

    public GameObject GetContainerGyro()
    {
        return gyroContainer.gameObject;
    }

    public GameObject GetMainCameraGameObject()
    {
        return mainCameraGameObject;
    }

    public MainCamera GetMainCamera()
    {
        return mainCamera;
    }

    public void SetHomePreview()
    {
        EnabelHomeCamera();
   
        mainCameraGameObject.SetActive(false);
        preview.SetActive(false);

    }

    public void SetManagePrevie()
    {
        mainCameraGameObject.SetActive(false);
        preview.SetActive(true);


    }

    /// <summary>
    /// Puts the shared camera at local (0,1,6), turned 180 degrees on Y with a 36 degree field of
    /// view, then hides home and shows the camera and preview.
    /// </summary>
    public void SetConvertPreview()
    {
        theCamera.fieldOfView = 36;
        theCamera.transform.localPosition = new Vector3(0, 1, 6);
        theCamera.transform.eulerAngles = new Vector3(0, 180, 0);
        DisableHomeCamera();
        mainCameraGameObject.SetActive(true);
        preview.SetActive(true);

    }

    public void DisableHomeCamera()
    {
        home.SetActive(false);
    }
    public void EnabelHomeCamera()
    {
        home.SetActive(true);
    }


    /// <summary>
    /// Menu 0 shows the cached or newly loaded gyro in the main container. Menu 1 rebuilds it in
    /// the convert container; vfx 1 plays the convert effects and vfx 2 the evolution effects. Any
    /// other menu value only updates the last-request fields.
    /// </summary>
    public IEnumerator DisplayGyro(string gyroDetailId,int menu, int vfx, UiConvert convertUI = null)
    {
        if (lastGyro != gyroDetailId || lastMenu != menu)
        {
            lastGyro = gyroDetailId;
            lastMenu = menu;
            if (menu == 0)
            {
                // The previous display is hidden rather than destroyed, because it stays in the
                // cache for reuse.
                if (activeGyro != null)
                {
                    activeGyro.SetActive(false);
                }

                GameObject newGyro = null;
                if (loadedGyros.ContainsKey(gyroDetailId))
                {
                    newGyro = loadedGyros[gyroDetailId];

                }
                else
                {
                   
                    // StartCoroutine runs LoadGameObject up to its first yield, so resourceRequest
                    // is already set on the next line. The local copy keeps this call's request
                    // even if another load overwrites the shared field during the wait.
                    Coroutine load = StartCoroutine(LoadGameObject(gyroDetailId));
                    ResourceRequest request = resourceRequest;
                    yield return load;
                    // Checked again after the wait because another DisplayGyro call may have
                    // cached the same ID meanwhile; without this check, Add would throw on the
                    // duplicate key.
                    if (!loadedGyros.TryGetValue(gyroDetailId, out newGyro))
                    {
                        GameObject ng = Instantiate(request.asset as GameObject, gyroContainer);
                        Gyro gs = ng.GetComponent<Gyro>();
                        gs.SetAsDisplay();
                        loadedGyros.Add(gyroDetailId, ng);
                        newGyro = ng;
                    }
                    
                    
                }

                newGyro.SetActive(true);
                activeGyro = newGyro;
            }
            else if (menu == 1 )
            {
                // Puts the convert container back at its start offset before a new build.
                convertGyroContainer.localPosition = new Vector3(-0.01f, 1000.85f, 0);

                if (vfx == 1)
                {
                    PlayConvertVfx();
                }
                else if (vfx == 2)
                {
                    PlayEvoVfx();
                }
                // Only one built convert gyro exists at a time; the previous one is destroyed
                // before the new load starts.
                DestroyBuildedGyro();

                GameObject newGyro = null;

                Coroutine load = StartCoroutine(LoadGameObject(gyroDetailId));
                ResourceRequest request = resourceRequest;
                yield return load;
                GameObject ng = Instantiate(request.asset as GameObject, convertGyroContainer);
                Gyro gs = ng.GetComponent<Gyro>();
                gs.SetAsDisplay();
                newGyro = ng;

                newGyro.SetActive(true);

                // After one physics step the new gyro is hidden for 2.6 seconds, then revealed
                // with the move tween, and only then is the optional convert UI told to show its
                // frame.
                yield return new WaitForFixedUpdate();
                buildedGyro = newGyro;
                convertGyroContainer.gameObject.SetActive(false);

                yield return new WaitForSeconds(2.6f);
                convertGyroContainer.gameObject.SetActive(true);
                MakeBiggerGyroConvert();

                if(convertUI!=null)
                {
                    convertUI.ShowFrameGetGyro();
                }
            }
        }
    }

    IEnumerator LoadGameObject(string gyroStringId)
    {
        // The path is Prefabs/Gyro/ followed by the ID; an ID with no matching prefab gives a
        // request whose asset is null.
        resourceRequest = Resources.LoadAsync<GameObject>("Prefabs/Gyro/" + gyroStringId);
        yield return resourceRequest;

    }

    void MakeBiggerGyroConvert()
    {
        // Tweens the convert container from (-0.1, 1000.85, 0) to (-0.05, 1000.9, 4) in 0.2
        // seconds with quadratic ease-in, mostly a 4 unit move along local Z.
        LeanTween.moveLocal(convertGyroContainer.gameObject, new Vector3(-0.05f, 1000.9f, 4f), 0.2f).setEase(LeanTweenType.easeInQuad).setFrom(new Vector3(-0.1f, 1000.85f, 0));
    }

    /// <summary>
    /// Index 0 returns the basic-attack object, -1 the plain player object, and any other value,
    /// e.g. 1 or 5, the enemy object.
    /// </summary>
    public GameObject GetFacedgyro(int index)
    {
        if (index == 0)
        {

            return playerGyroFacedBasicAttack;
        }
        else if (index == -1)
        {

            return playerGyroFaced;
        }

        else
        {
            return enemyGyroFaced;
        }
    }

    public GameObject GetFacedSkill()
    {
        return playerGyroFacedSkill;
    }


    public GameObject GetTargetGyroPosition()
    {
        return targetGyroPosition;
    }

    /// <summary>
    /// Changes only the marker's local Z and keeps X and Y; Start sets it to 2.5.
    /// </summary>
    public void SetTargetDistance(float distance)
    {
        var tempTargetTransform = targetGyroPosition.transform;
        tempTargetTransform.localPosition = new Vector3(tempTargetTransform.localPosition.x, tempTargetTransform.localPosition.y, distance);
    }

    public void PlayConvertVfx()
    {
        for (int i=0;i<converVfx.Length;i++)
        {
            converVfx[i].Play();
        }

    }
    public void PlayEvoVfx()
    {
        for (int i = 0; i < evoVfx.Length; i++)
        {
            evoVfx[i].Play();
        }

    }

    /// <summary>
    /// Spins the main container two full turns in half a second; the home effect is switched off
    /// and on so it is enabled again from scratch.
    /// </summary>
    public void RotateGyroContainer()
    {
      
        LeanTween.rotateAroundLocal(gyroContainer.gameObject, Vector3.up, 720, 0.5f);

        homeFx.SetActive(false);
        homeFx.SetActive(true);
    }


}
