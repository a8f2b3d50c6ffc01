// Stand-in for Unity's physics, kept small: a Rigidbody falls under gravity, turns by its angular
// velocity (capped at 7 rad/s as Unity does), and loses speed on the floor (y = 0) until it rests.
// Kinematic bodies don't move.
namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public const float MaxAngularVelocity = 7f;
        public float mass = 1f;
        public bool isKinematic;
        public Vector3 velocity;
        Vector3 spin;

        public Vector3 angularVelocity
        {
            get { return spin; }
            set { spin = value.magnitude > MaxAngularVelocity ? value.normalized * MaxAngularVelocity : value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += mode == ForceMode.Impulse ? force / mass : mode == ForceMode.VelocityChange ? force : force * (Time.fixedDeltaTime / mass);
        }

        internal void Simulate(float dt)
        {
            if (isKinematic) return;
            velocity += new Vector3(0, -9.81f, 0) * dt;
            Vector3 p = transform.position + velocity * dt;
            if (p.y <= 0f)
            {
                p.y = 0f;
                velocity.y = 0f;
                float keep = 1f - Mathf.Clamp01(4f * dt);
                velocity *= keep;
                spin *= keep;
                if (velocity.magnitude < 0.1f) velocity = Vector3.zero;
                if (spin.magnitude < 0.1f) spin = Vector3.zero;
            }
            transform.position = p;
            transform.rotation = transform.rotation.Turned(spin, dt);
        }
    }
}
