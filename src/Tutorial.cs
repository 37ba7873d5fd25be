/*
 * Scripted tutorial run as a step machine: Update checks currentIteration each frame and, when a
 * step's condition holds, starts the next coroutine or dialogue and advances the counter.
 * Coroutines play timed dialogues or pan the camera from startPos to a target plus
 * playerMove._distToCam, then raise a sceneNend flag that the following step waits on. Player
 * input is disabled during pans and re-enabled between them. Most steps also wait for
 * Time.timeScale to be 1. The chain ends by asking for a nickname, playing a last dialogue, saving
 * progress 1 and loading the Camp scene.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GoogleMobileAds.Api;
public class Tutorial : MonoBehaviour {

    [HideInInspector]
    public PlayerClass _player;

    [HideInInspector]
    public Camera _mainCamera;

    public Image HPBar;
    public Text counter;
    public GameObject[] whereToMoveCam1;
    public GameObject whereToMoveCam2;
    public Button[] btn;
    public float cameraMovementSpeed = 1;

    [HideInInspector]
    public PlayerMove playerMove;

    public int currentIteration;

    public string[] dialogues1, dialogues2, dialogues3, dialogues4, dialogues5;
    public Sprite[] sprites1, sprites2, sprites3, sprites4, sprites5;
    bool scene3end, scene4end, scene5end, scene9end;
    private float timer = 2;
    private Vector3 startPos, endPos;

    public ZombieMover firstZombie;

    public GameObject radio;
    public GameObject inputName;
    public Text inputText;

    void Awake() {
        // The default inventory is set up in Awake, before Start runs.
        GameManager.Instance.InitDefaultInventory();
    }

    void Start() {

        _player = FindObjectOfType<PlayerClass>();
        
        _mainCamera = Camera.main;

        playerMove = FindObjectOfType<PlayerMove>();
        // Input stays off through the stand-up intro until Scene1 enables it four seconds later.
        playerMove.DisableInput(true);

        _player.animator.SetTrigger("StartStandUp");
        _player.animator.SetLayerWeight(1, 0f);

        //Отключаем весь doin
        for (int btnIndex = 0; btnIndex < btn.Length; btnIndex++)
        {
            btn[btnIndex].gameObject.SetActive(false);
        }
        // Pushing the HP bar and counter 10000 units up hides them; the HP bar drops back by the
        // same amount at the heal step.
        HPBar.rectTransform.position = new Vector3(HPBar.rectTransform.position.x, HPBar.rectTransform.position.y + 10000, HPBar.rectTransform.position.z);
        counter.rectTransform.position = new Vector3(counter.rectTransform.position.x, counter.rectTransform.position.y + 10000, counter.rectTransform.position.z);
        StartCoroutine("Scene1");
    }

    void Update() {
        // Step 1 ends when the first zombie dies; Scene2 also sets the counter to 3 after a
        // second.
        if (firstZombie.isDie && currentIteration == 1)
        {
            //счетчик убийства
            StartCoroutine("Scene2");
            currentIteration++;
        }
        else if (currentIteration == 2 && Time.timeScale == 1)
        {
            playerMove.DisableInput(true);
            playerMove.camIsGoing = false;
            // startPos is captured just before each pan starts, so every pan begins from where the
            // camera actually is.
            startPos = _mainCamera.transform.position;
            StartCoroutine("Scene3");
            currentIteration++;
        }
        else if (currentIteration == 3 && Time.timeScale == 1 && scene3end)
        {
            // Pan duration in seconds: Scene4 takes 3, Scene5 takes 2, and Scene3 uses the initial
            // 2.
            timer = 3;
            startPos = _mainCamera.transform.position;
            StartCoroutine("Scene4");
            currentIteration++;
        }
        else if (currentIteration == 4 && Time.timeScale == 1 && scene4end)
        {
            timer = 2f;
            startPos = _mainCamera.transform.position;
            StartCoroutine("Scene5");
            currentIteration++;
        }
        else if (currentIteration == 5 && Time.timeScale == 1 && scene5end)
        {
            // Snaps the camera onto the player with the same offset the pans used, then hands
            // control back.
            _mainCamera.transform.position = playerMove.transform.position +playerMove._distToCam;
            playerMove.camIsGoing = true;
            playerMove.DisableInput(false);
            LevelController.Instance.OnDialog(dialogues5, sprites5, 0);
            currentIteration++;
        }
        else if (currentIteration == 7 && !radio.activeSelf)
        {
            playerMove.DisableInput(true);
            timer = 5f;
            startPos = _mainCamera.transform.position;
            StartCoroutine("Scene9");
            // Half health before the HP bar reappears, e.g. healthMax 100 gives 100 / 2 = 50.
            _player.health = _player.healthMax / 2;
            _player.UpdateHealthBar();
            HPBar.rectTransform.position = new Vector3(HPBar.rectTransform.position.x, HPBar.rectTransform.position.y - 10000, HPBar.rectTransform.position.z);
            currentIteration++;
        }
        else if (currentIteration == 8 && scene9end)
        {
            LevelController.Instance.OnDialog(dialogues3, sprites3, 0);
            currentIteration++;
        }
        else if (currentIteration == 10 && !LevelController.Instance.dialogTable.activeSelf)
        {
            // Runs every frame while at step 10, keeping time stopped and the nickname field shown
            // until SubmitName moves the counter to 11.
            Time.timeScale = 0;
            var inputName = LevelController.Instance.inputNicknameField;
            inputName.gameObject.SetActive(true);
            playerMove.DisableInput(true);
        }
        else if (currentIteration == 11)
        {
            //игра закончилась
            LevelController.Instance.OnDialog(dialogues4, sprites4, 0);
            currentIteration++;
        }
        else if (currentIteration == 12 && !LevelController.Instance.dialogTable.activeSelf)
        {
            // Set to 13 at once so the scene load is requested only one time.
            currentIteration = 13;
            GameManager.Instance.SetPlayerProgress(1);
            GameManager.Instance.LoadSceneManager("Camp");
        }

    }
    #region IEnumerators
    IEnumerator Scene1() {
        // Waits four seconds of scaled time for the stand-up, then opens step 1 with the first
        // dialogue.
        yield return new WaitForSeconds(4f);
        LevelController.Instance.OnDialog(dialogues1, sprites1, 0);
        currentIteration = 1;
        playerMove.DisableInput(false);
    }

    IEnumerator Scene2() {
        yield return new WaitForSeconds(1f);
        LevelController.Instance.OnDialog(dialogues2, sprites2, 0);
        currentIteration = 3;
    }

    IEnumerator Scene3() {
        yield return new WaitForSeconds(1f);
        playerMove.DisableInput(true);

        #region camMovement
        float elapsedTime = 0f;
        // ratio grows from 0 as elapsedTime / timer; the last frame may push it past 1, which
        // Vector3.Lerp clamps, so the camera ends exactly on the target plus offset.
        float ratio = elapsedTime / timer;
        while (ratio < 1)
        {
            elapsedTime += Time.deltaTime;
            ratio = elapsedTime / timer;
            _mainCamera.transform.position = Vector3.Lerp(startPos, whereToMoveCam1[0].transform.position + playerMove._distToCam, ratio);
            yield return null;
        }
        #endregion
        scene3end = true;
    }

    IEnumerator Scene4() {

        #region camMovement
        float elapsedTime = 0f;
        float ratio = elapsedTime / timer;
        while (ratio < 1)
        {
            elapsedTime += Time.deltaTime;
            ratio = elapsedTime / timer;
            _mainCamera.transform.position = Vector3.Lerp(startPos, whereToMoveCam1[1].transform.position + playerMove._distToCam, ratio);
            yield return null;
        }
        #endregion
        scene4end = true;
    }

    IEnumerator Scene5()
    {
        #region camMovement
        float elapsedTime = 0f;
        float ratio = elapsedTime / timer;
        while (ratio < 1)
        {
            elapsedTime += Time.deltaTime;
            ratio = elapsedTime / timer;
            _mainCamera.transform.position = Vector3.Lerp(startPos, whereToMoveCam1[2].transform.position + playerMove._distToCam, ratio);
            yield return null;
        }
        // Holds 1.5 seconds after arriving before step 5 may continue.
        yield return new WaitForSeconds(1.5f);
        #endregion
        scene5end = true;
    }

    IEnumerator Scene6() {

        #region camMovement
        float elapsedTime = 0f;
        float ratio = elapsedTime / timer;
        while (ratio < 1)
        {
            elapsedTime += Time.deltaTime;
            ratio = elapsedTime / timer;
            _mainCamera.transform.position = Vector3.Lerp(startPos, endPos + playerMove._distToCam, ratio);
            yield return null;
        }
        #endregion
        playerMove.camIsGoing = true;
    }

    IEnumerator Scene9()
    {
        playerMove.camIsGoing = false;
        playerMove.DisableInput(true);
        #region camMovement
        float elapsedTime = 0f;
        float ratio = elapsedTime / timer;
        while (ratio < 1)
        {
            elapsedTime += Time.deltaTime;
            ratio = elapsedTime / timer;
            // ratio * 2.5 reaches 1 at 40% of timer, so with timer 5 the camera arrives after 2
            // seconds and stays there while the loop runs 3 more.
            _mainCamera.transform.position = Vector3.Lerp(startPos, whereToMoveCam2.transform.position + playerMove._distToCam, ratio * 2.5f);
            yield return null;
        }

        #endregion
        playerMove.camIsGoing = true;
        playerMove.DisableInput(false);
        scene9end = true;
    }
    #endregion

    /// <summary>
    /// Called by the nickname form; hides the field, re-enables input and moves step 10 to 11 so
    /// the closing dialogue plays.
    /// </summary>
    public void SubmitName()
    {
        LevelController.Instance.inputNicknameField.gameObject.SetActive(false);
        playerMove.DisableInput(false);

        currentIteration++;
    }
}
