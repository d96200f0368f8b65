/*
 * Caches the Camera and Skybox that Unity requires on this object and exposes the serialized
 * screenshot quad to other scripts.
 */
using UnityEngine;
 
namespace Orbot {
    [RequireComponent(typeof(Camera), typeof(Skybox))]
    public class OrbotCamera : MonoBehaviour {
        [SerializeField] private GameObject _screenshotQuad;

        void Awake() {
            camera = GetComponent<Camera>();
            skybox = GetComponent<Skybox>();
        }

        public GameObject screenshotQuad { get { return _screenshotQuad; } }

        public Camera camera { get; private set; }
        public Skybox skybox { get; private set; }
    }
}
