// Part of the stand-in for the Unity 4 engine (UnityEngine.dll): colliders as axis-aligned boxes (rotation ignored).
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        // The world box: local box center and size scaled by lossyScale around the position.
        public Bounds bounds
        {
            get
            {
                Bounds local = localBounds;
                Transform t = transform;
                Vector3 scale = t.lossyScale;
                return new Bounds(t.position + Vector3.Scale(local.center, scale), Renderer.Abs(Vector3.Scale(local.size, scale)));
            }
        }

        internal virtual Bounds localBounds
        {
            get { return new Bounds(Vector3.zero, Vector3.zero); }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!enabled || !gameObject.activeInHierarchy)
            {
                return false;
            }
            Bounds box = bounds;
            float distance;
            if (!box.IntersectRay(ray, out distance) || distance > maxDistance)
            {
                return false;
            }
            Vector3 point = ray.GetPoint(distance);
            Vector3 min = box.min;
            Vector3 size = box.size;
            hitInfo.m_point = point;
            hitInfo.m_distance = distance;
            hitInfo.m_collider = this;
            // The normal points back along the ray here. Unity gives the normal of the surface
            // that was hit.
            hitInfo.m_normal = -ray.direction;
            // Texture coordinates here are the hit's x and y fraction across the world box. Unity
            // gives mesh UVs only for MeshCollider hits and zero otherwise.
            hitInfo.m_textureCoord = new Vector2(size.x > 0f ? Mathf.Clamp01((point.x - min.x) / size.x) : 0f,
                size.y > 0f ? Mathf.Clamp01((point.y - min.y) / size.y) : 0f);
            return true;
        }

        public Vector3 ClosestPointOnBounds(Vector3 position)
        {
            Bounds box = bounds;
            return Vector3.Max(box.min, Vector3.Min(box.max, position));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds localBounds
        {
            get { return new Bounds(center, size); }
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public float radius { get; set; } = 0.5f;

        internal override Bounds localBounds
        {
            get { return new Bounds(center, Vector3.one * radius * 2f); }
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }
        public bool smoothSphereCollisions { get; set; }

        internal override Bounds localBounds
        {
            get
            {
                Mesh mesh = sharedMesh;
                if (mesh == null)
                {
                    MeshFilter filter = GetComponent<MeshFilter>();
                    mesh = filter != null ? filter.sharedMesh : null;
                }
                return mesh != null ? mesh.bounds : new Bounds(Vector3.zero, Vector3.zero);
            }
        }
    }
}
