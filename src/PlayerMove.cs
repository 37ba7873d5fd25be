using UnityEngine;
using CnControls;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Moves the player on the ground plane from the left stick or the arrow/WASD keys, turns the body
/// to aim and keeps the camera at the offset it had at the start.
/// </summary>
public class PlayerMove : MonoBehaviour
{
	public float speed = 5;
	public Transform BodyTrans; //Тело, которое поворачивается к цели
	public SimpleJoystick joystick; //Левый стик
	public GameObject aimJoystick; //Правый стик, ручной прицел
	public GameObject fireButton; //Кнопка огня, авто прицел

	[HideInInspector]
	public Vector3 _distToCam;
	[HideInInspector]
	public bool camIsGoing = true; //Камера следует за игроком

	private Transform _selfTrans;
	private Transform _camTrans;
	private Animator animator;
	private PlayerClass _player;
	private PlayerScannerObjects scanerObject;
	private Vector3 moveDir;
	private bool inputDisabled;
	private bool movementDisabled;
	private bool manualAim;

	void Awake()
	{
		_selfTrans = transform;
		animator = GetComponent<Animator>();
		_player = GetComponent<PlayerClass>();
		scanerObject = GetComponentInChildren<PlayerScannerObjects>();

		if (Camera.main != null)
		{
			_camTrans = Camera.main.transform;
			_distToCam = _camTrans.position - _selfTrans.position;
		}
	}

	void Start()
	{
		UpdateShootingMode();
	}

	void Update()
	{
		moveDir = Vector3.zero;

		if (!inputDisabled && !movementDisabled && !_player.IsDead())
		{
			float h = CnInputManager.GetAxis("Horizontal");
			float v = CnInputManager.GetAxis("Vertical");

			if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) h = 1;
			if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) h = -1;
			if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) v = 1;
			if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) v = -1;

			// A diagonal is no faster than a straight move.
			moveDir = new Vector3(h, 0, v);
			if (moveDir.magnitude > 1)
				moveDir = moveDir.normalized;

			_selfTrans.position = _selfTrans.position + moveDir * speed * Time.deltaTime;

			Aim();
		}

		animator.SetFloat("MoveSpeed", moveDir.magnitude * speed);
	}

	void LateUpdate()
	{
		if (camIsGoing && _camTrans != null)
		{
			_camTrans.position = _selfTrans.position + _distToCam;
		}
	}

	/// <summary>
	/// Manual mode turns the body along the aim stick, auto mode at the scanner's mob; with neither
	/// the body faces the way it walks.
	/// </summary>
	void Aim()
	{
		Vector3 aimDir = moveDir;

		if (manualAim)
		{
			Vector3 fireDir = new Vector3(CnInputManager.GetAxis("Horizontal Fire"), 0, CnInputManager.GetAxis("Vertical Fire"));
			if (fireDir.magnitude > 0.01f)
				aimDir = fireDir;
		}
		else if (scanerObject != null && scanerObject._mobTarget != null)
		{
			aimDir = scanerObject._mobTarget.position - BodyTrans.position;
			aimDir.y = 0;
		}

		if (aimDir.magnitude > 0.01f)
		{
			BodyTrans.LookAt(BodyTrans.position + aimDir);
		}
	}

	public Vector3 GetMoveDir()
	{
		return moveDir;
	}

	/// <summary>
	/// Locks movement, aiming and firing, e.g. while a dialog or a tutorial camera runs.
	/// </summary>
	public void DisableInput(bool state)
	{
		inputDisabled = state;
	}

	public bool IsInputDisabled()
	{
		return inputDisabled;
	}

	/// <summary>
	/// Holds the player in place during a melee attack; set back by OnMeleeAnimationEnd.
	/// </summary>
	public void DisableMovement(bool state)
	{
		movementDisabled = state;
	}

	/// <summary>
	/// "ShootingMode" true is manual aim with the right stick, false is auto aim with the fire
	/// button.
	/// </summary>
	public void UpdateShootingMode()
	{
		manualAim = ObscuredPrefs.GetBool("ShootingMode");
		aimJoystick.SetActive(manualAim);
		fireButton.SetActive(!manualAim);
	}
}
