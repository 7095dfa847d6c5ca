// Stand-in for Cinemachine, not the real package: virtual cameras hold their targets; moving a camera
// after them is the renderer's part and is not rebuilt.
using System.Linq;
using UnityEngine;

namespace Cinemachine
{
    public interface ICinemachineCamera
    {
        Transform Follow { get; set; }
        Transform LookAt { get; set; }
        GameObject VirtualCameraGameObject { get; }
    }

    public class CinemachineVirtualCamera : MonoBehaviour, ICinemachineCamera
    {
        public Transform Follow { get; set; }
        public Transform LookAt { get; set; }
        public GameObject VirtualCameraGameObject => gameObject;
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public Camera OutputCamera => GetComponent<Camera>();
        public ICinemachineCamera ActiveVirtualCamera => Engine.Scene<CinemachineVirtualCamera>().FirstOrDefault(v => v.enabled);
    }
}
