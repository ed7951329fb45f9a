using UnityEngine;


namespace JalsaZo.Physics
{
    public static class xRigidbody2D
    {
        /// <summary>
        /// Pushes the body away from the position, fading linearly to nothing at the radius.
        /// Example: force 10, radius 10, body 4 units away gives a force of 6.
        /// </summary>
        public static void AddExplosionForce(Rigidbody2D Body, float ExplosionForce, Vector3 ExplosionPosition, float ExplosionRadius)
        {
            Vector2 direction = Body.transform.position - ExplosionPosition;
            float distance = direction.magnitude;
            if (distance >= ExplosionRadius)
                return;

            // A body right on the position has no "away", so it goes straight up.
            Vector2 away = distance == 0f ? Vector2.up : direction / distance;
            Body.AddForce(away * (ExplosionForce * (1f - distance / ExplosionRadius)), ForceMode2D.Force);
        }
    }
}
