using Cinemachine;
using UnityEngine;

/// <summary>
/// Free camera with two schemes: the default moves this object's transform by mouse and keys, the
/// other moves the active Cinemachine virtual camera.
/// </summary>
public class CameraMouseMoveHandler : MonoBehaviour
{
    public CinemachineBrain brain;
    /// <summary>Key that moves the camera along the ground</summary>
    public KeyCode moveKey = KeyCode.Mouse2;
    /// <summary>Key that rotates the camera in place</summary>
    public KeyCode rotateKey = KeyCode.Mouse1;
    /// <summary>Key that zooms the camera along focus direction</summary>
    public KeyCode zoomKey = KeyCode.Mouse0;
    /// <summary>Key that focuses camera on target gameobject</summary>
    public KeyCode focusKey = KeyCode.F;
    /// <summary>Key that slides camera up by 1m</summary>
    public KeyCode heightUpKey = KeyCode.E;
    /// <summary>Key that slides camera down by 1m</summary>
    public KeyCode heightDownKey = KeyCode.Q;
    /// <summary>Key that increases speed while pressed</summary>
    public KeyCode sprintKey = KeyCode.LeftShift;
    /// <summary>Variable that forces the camera to move even without holding the moveKey</summary>
    public bool forceMoveEnabled = false;
    /// <summary>Variable that forces the camera to rotate even without holding the rotateKey</summary>
    public bool forceRotateEnabled = false;
    /// <summary>Variable that forces the camera to zoom even without holding the zoomKey</summary>
    public bool forceZoomEnabled = false;

    public string axisHorizontal = "Horizontal";
    /// <summary>Axis name for vertical input to WASD (Forward/Back) or Arrow Keys Up/Down</summary>
    public string axisVertical = "Vertical";
    /// <summary>Axis name for zooming (W/Up is positive, S/Down is  negative)</summary>
    public string axisZoom = "Vertical";
    /// <summary>Axis name for mouse horizontal (move mouse right is positive)</summary>
    public string mouseHorizontalAxisName = "Mouse X";
    /// <summary>Axis name for mouse vertical (move mouse up is positive)</summary>
    public string mouseVerticalAxisName = "Mouse Y";
    /// <summary>Axis name for value controlling zoom speed (scroll up is positive)</summary>
    public string scrollAxisName = "Mouse ScrollWheel";

    public float _moveSpeed = 10f;
    public float _zoomSpeed = 20f;
    /// <summary>Multiplier for moveSpeed and zoomSpeed while holding sprintKey</summary>
    public float sprintMultiplier = 1.5f;
    public float rotateSpeed = 1.5f;
    public bool lockMovementAlongGround = false;
    public LayerMask groundLayers;
    public LayerMask clickToFocusLayers;

    /// <summary>Enables the unity-like camera controller for rotation and movement</summary>
    public bool useUnityLike = true;

    public Camera Camera {
        get {
            return brain.OutputCamera;
        }
    }

    /// <summary>
    /// Read each time it is used, so sprint applies from the frame the key is held.
    /// </summary>
    public float MoveSpeed
    {
        get
        {
            float speed = _moveSpeed;
            if (Input.GetKey(sprintKey)) { speed *= sprintMultiplier; }
            return speed;
        }
    }

    /// <summary>Helper property for getting zoomspeed with sprint modifiers</summary>
    public float ZoomSpeed
    {
        get
        {
            float speed = _zoomSpeed;
            if (Input.GetKey(sprintKey)) { speed *= sprintMultiplier; }
            return speed;
        }
    }

    void Start()
    {
    }

    private void _GetCamera() {
    }

    public void SetFollowTarget(Transform t) {
        brain.ActiveVirtualCamera.Follow = t;
    }
    public void SetLookAtTarget(Transform t)
    {
        brain.ActiveVirtualCamera.LookAt = t;
    }

    private void MYUpdate()
    {  
        if (forceMoveEnabled || Input.GetKey(moveKey))
        {
            // Forward and right are flattened onto the horizontal plane so tilting the camera
            // never changes its height while panning.
            Transform ct = brain.ActiveVirtualCamera.VirtualCameraGameObject.transform;
            var _Forward = Vector3.ProjectOnPlane(ct.forward, Vector3.up);
            var _Right = Vector3.ProjectOnPlane(ct.right, Vector3.up);
            ct.position += (_Right * Input.GetAxis(axisHorizontal) + _Forward * Input.GetAxis(axisVertical)) * MoveSpeed * Time.deltaTime;
        }
        if (forceRotateEnabled || Input.GetKey(rotateKey))
        {
            Transform ct = brain.ActiveVirtualCamera.VirtualCameraGameObject.transform;
            ct.Rotate(Vector3.up, Input.GetAxis(axisHorizontal) * rotateSpeed * Time.deltaTime, Space.World);
            ct.Rotate(Vector3.right, Input.GetAxis(axisVertical) * rotateSpeed * Time.deltaTime, Space.World);
        }
        if (forceZoomEnabled || Input.GetKey(zoomKey))
        {
            Transform ct = brain.ActiveVirtualCamera.VirtualCameraGameObject.transform;
            ct.position += ct.forward * (Input.GetAxis(axisZoom) * ZoomSpeed * Time.deltaTime);
        }
    }

    /// <summary>
    /// Move key pans against the mouse, rotate key enables mouse look plus key flying, and scroll
    /// zooms; move and rotate are exclusive in one frame.
    /// </summary>
    void UpdateUnityLikeCamera()
    {
        Transform cameraRef = this.transform;
        Vector3 delta = Vector3.zero;

        float pitchDelta = 0, yawDelta = 0;
        if (Input.GetKey(moveKey))
        {
            delta = -cameraRef.right * Input.GetAxis(mouseHorizontalAxisName) + -cameraRef.up * Input.GetAxis(mouseVerticalAxisName);
        }
        else if (Input.GetKey(rotateKey))
        {
            pitchDelta = Input.GetAxisRaw(mouseVerticalAxisName);
            yawDelta = Input.GetAxisRaw(mouseHorizontalAxisName);

            var dirFwd = cameraRef.forward;
            var dirRight = cameraRef.right;
            if (lockMovementAlongGround)
            {
                RaycastHit hit;
                // Flying follows the slope of the ground under the camera only when a ray hits
                // groundLayers; otherwise camera directions are used unchanged.
                if (Physics.Raycast(transform.position, Vector3.down, out hit, float.PositiveInfinity, groundLayers))
                {
                    dirFwd = Vector3.ProjectOnPlane(cameraRef.forward, hit.normal);
                    dirRight = Vector3.ProjectOnPlane(cameraRef.right, hit.normal);
                }
            }
            delta = dirRight * Input.GetAxisRaw(axisHorizontal) + dirFwd * Input.GetAxisRaw(axisVertical);

            if (Input.GetKey(heightUpKey))
                delta += cameraRef.up;
            else if (Input.GetKey(heightDownKey))
                delta += -cameraRef.up;
        }

        if (Input.GetAxisRaw(scrollAxisName) != 0f)
        {
            delta += cameraRef.forward * Input.GetAxisRaw(scrollAxisName) * ZoomSpeed * Time.deltaTime;
        }

        // Normalizing makes speed independent of how many inputs combine, and also flattens scroll
        // strength to a unit step.
        delta.Normalize();
        if (delta != Vector3.zero)
        {
            transform.position += delta * MoveSpeed * Time.deltaTime;
        }
        if (yawDelta != 0f)
        {
            // Yaw turns around world up and pitch around local right, which keeps the horizon from
            // rolling.
            transform.Rotate(0, yawDelta * rotateSpeed * Time.deltaTime, 0, Space.World);
        }
        if (pitchDelta != 0f)
        {
            transform.Rotate(-pitchDelta * rotateSpeed * Time.deltaTime, 0, 0);
        }

        if (Input.GetKeyDown(focusKey))
        {
            Ray mouseRay = Camera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(mouseRay, out RaycastHit hit, float.PositiveInfinity, clickToFocusLayers))
            {
                FocusCameraOnGameObject(Camera, hit.transform.gameObject);
            }
        }
    }


    void Update()
    {
        if (useUnityLike) { 
            UpdateUnityLikeCamera();
            return;
        }

        MYUpdate();
    }

    private Bounds CalculateBounds(GameObject go)
    {
        // Starting from the object's position means its pivot always lies inside the result even
        // if renderers are offset.
        Bounds bounds = new Bounds(go.transform.position, Vector3.zero);
        var rList = go.GetComponentsInChildren(typeof(Renderer));
        foreach (Renderer r in rList)
        {
            bounds.Encapsulate(r.bounds);
        }
        return bounds;
    }

    private void FocusCameraOnGameObject(Camera c, GameObject go)
    {
        var bounds = CalculateBounds(go);
        var max = bounds.size;

        var radius = Mathf.Max(max.x, Mathf.Max(max.y, max.z));
        // Distance at which the largest extent fits the vertical field of view: size 2 and 60
        // degrees gives 2 / sin 30° = 4.
        var dist = radius / (Mathf.Sin((c.fieldOfView * Mathf.Deg2Rad) / 2f));

        // Backs off along the current view direction, keeping the camera's rotation.
        transform.position = go.transform.position + (transform.rotation * Vector3.forward * -dist);
    }
}
