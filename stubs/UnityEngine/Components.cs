// A plain stand-in for the Unity engine: components that keep what is set, colliders and the nav agent.
using System;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
    }

    public class AudioClip : Object {}

    /// <summary>A sound played prints one line.</summary>
    public class AudioSource : Behaviour
    {
        public bool isPlaying;

        public void PlayOneShot(AudioClip clip)
        {
            Console.WriteLine("sound: " + (clip == null ? "none" : clip.name));
        }

        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        public int timesPlayed;
        public void Play(bool withChildren) { timesPlayed++; }
    }

    public class TrailRenderer : Component {}

    public class LineRenderer : Component
    {
        public Vector3[] positions = new Vector3[0];
        public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public class Collider : Component
    {
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    /// <summary>An axis-aligned box around the object's position.</summary>
    public class BoxCollider : Collider
    {
        public Vector3 center, size = new Vector3(1, 1, 1);
        public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
    }

    public class NavMeshPath
    {
        public Vector3[] corners = new Vector3[0];
    }

    /// <summary>Paths are straight lines from the agent; a set path is walked at speed, frame by frame.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        private Vector3[] _corners = new Vector3[0];
        private int _next;

        public bool CalculatePath(Vector3 target, NavMeshPath path)
        {
            path.corners = new[] { transform.position, target };
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            _corners = path.corners;
            _next = 0;
            return true;
        }

        void Update()
        {
            float step = speed * Time.deltaTime;
            while(_next < _corners.Length && step > 0)
            {
                Vector3 toCorner = _corners[_next] - transform.position;
                if(toCorner.magnitude <= step)
                {
                    transform.position = _corners[_next++];
                    step -= toCorner.magnitude;
                }
                else
                {
                    transform.position += toCorner.normalized * step;
                    step = 0;
                }
            }
        }
    }

    public class WaitForEndOfFrame {}
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour {}
}
