// Stand-ins for UnityEngine's 2D physics components (Collider2D and its kinds, Rigidbody2D, ForceMode2D) and LayerMask. No simulation: bodies hold their velocity, colliders their shape; the engine never calls triggers.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode2D { Force, Impulse }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D { }

    public class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
    }

    public class EdgeCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D { }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float mass { get; set; } = 1f;

        // An impulse changes the velocity at once; a force would act over physics steps, which never run here.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (mode == ForceMode2D.Impulse) velocity += force / mass;
        }

        // A sleeping body is still.
        public void Sleep() { velocity = Vector2.zero; }
    }

    public struct LayerMask
    {
        // Unity's built-in layers and the project's own "Ground" layer (the first user layer).
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }, { "Ground", 8 },
        };

        public static int NameToLayer(string layerName) => layerName != null && s_Layers.TryGetValue(layerName, out int layer) ? layer : -1;
    }
}
