/*
 * Tutorial step machine without camera pans: Start disables input, hides the buttons and pushes
 * the HP bar and counter out of view, then Scene1 opens step 1 after four seconds. After the first
 * zombie dies, Scene2 waits a second and sets step 3. The flags then chain steps 3, 4 and 5 over
 * consecutive frames, ending with a camera snap to the player and the last dialogue at step 6.
 * TutorialEnd pauses time and shows the nickname field, and SubmitName saves progress 1 and loads
 * the Camp scene.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using GoogleMobileAds.Api;
public class TutorialNew : MonoBehaviour {

    [HideInInspector]
    public PlayerClass _player;

    [HideInInspector]
    public Camera _mainCamera;

    public Image HPBar;
    public Text counter;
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
        GameManager.Instance.InitDefaultInventory();
    }

    void Start() {

        _player = FindObjectOfType<PlayerClass>();
        
        _mainCamera = Camera.main;

        playerMove = FindObjectOfType<PlayerMove>();
        playerMove.DisableInput(true);

        _player.animator.SetTrigger("StartStandUp");
        _player.animator.SetLayerWeight(1, 0f);

        //Отключаем весь doin
        for (int btnIndex = 0; btnIndex < btn.Length; btnIndex++)
        {
            btn[btnIndex].gameObject.SetActive(false);
        }
        HPBar.rectTransform.position = new Vector3(HPBar.rectTransform.position.x, HPBar.rectTransform.position.y + 10000, HPBar.rectTransform.position.z);
        counter.rectTransform.position = new Vector3(counter.rectTransform.position.x, counter.rectTransform.position.y + 10000, counter.rectTransform.position.z);
        StartCoroutine("Scene1");
    }

    void Update() {
        if (firstZombie.isDie && currentIteration == 1)
        {
            //счетчик убийства
            StartCoroutine("Scene2");
            currentIteration++;
        }
        else if (currentIteration == 2 && Time.timeScale == 1)
        {
            // Step 2 only raises scene3end each frame; the counter stays 2 until Scene2 sets it to
            // 3 one second after the kill.
            scene3end = true;
        }
        else if (currentIteration == 3 && Time.timeScale == 1 && scene3end)
        {
            timer = 3;
            startPos = _mainCamera.transform.position;
            scene4end = true;
            currentIteration++;
        }
        else if (currentIteration == 4 && Time.timeScale == 1 && scene4end)
        {
            timer = 2f;
            startPos = _mainCamera.transform.position;
            scene5end = true;
            currentIteration++;
        }
        else if (currentIteration == 5 && Time.timeScale == 1 && scene5end)
        {
            // Advancing first makes this branch run once; step 6 has no branch, so Update does
            // nothing further.
            currentIteration++;
            _mainCamera.transform.position = playerMove.transform.position +playerMove._distToCam;
            LevelController.Instance.OnDialog(dialogues5, sprites5, 0);
            
        }
    }

    public void TutorialEnd()
    {
        // Stops scaled time, so WaitForSeconds coroutines and scaled movement halt while the
        // nickname is entered.
        Time.timeScale = 0;
        var inputName = LevelController.Instance.inputNicknameField;
        inputName.gameObject.SetActive(true);
        playerMove.DisableInput(true);
    }


    #region IEnumerators
    IEnumerator Scene1() {
        yield return new WaitForSeconds(4f);
        LevelController.Instance.OnDialog(dialogues1, sprites1, 0);
        currentIteration = 1;
        playerMove.DisableInput(false);
    }

    IEnumerator Scene2() {
        yield return new WaitForSeconds(1f);
        currentIteration = 3;
    }
    #endregion
    
    public void SubmitName()
    {
        // Completes the tutorial: records progress 1 and loads the Camp scene.
        GameManager.Instance.SetPlayerProgress(1);
        GameManager.Instance.LoadSceneManager("Camp");
    }
}
