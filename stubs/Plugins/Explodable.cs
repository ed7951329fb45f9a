// Small working replacement for the 2D destruction plugin's Explodable: it breaks its object into
// four pieces that fly apart, then removes the object.
using UnityEngine;

public class Explodable : MonoBehaviour
{
    private const float pieceSpeed = 3f;

    public void explode()
    {
        SpriteRenderer myRenderer = GetComponent<SpriteRenderer>();
        Vector3 size = transform.localScale;

        for (int i = 0; i < 4; i++)
        {
            // Quarter directions: (-1, -1), (1, -1), (-1, 1), (1, 1).
            Vector2 side = new Vector2(i % 2 == 0 ? -1f : 1f, i < 2 ? -1f : 1f);

            GameObject piece = new GameObject(name + " piece " + i);
            piece.transform.position = transform.position + new Vector3(side.x * size.x * 0.25f, side.y * size.y * 0.25f, 0f);
            // Each piece draws the whole sprite at half scale, not a cut part of it as the
            // plugin's fragments do.
            piece.transform.localScale = size * 0.5f;

            if (myRenderer)
            {
                SpriteRenderer pieceRenderer = piece.AddComponent<SpriteRenderer>();
                pieceRenderer.sprite = myRenderer.sprite;
                pieceRenderer.color = myRenderer.color;
                pieceRenderer.sortingLayerName = myRenderer.sortingLayerName;
                pieceRenderer.sortingOrder = myRenderer.sortingOrder;
            }

            piece.AddComponent<Rigidbody2D>().velocity = side.normalized * pieceSpeed;
        }

        Destroy(gameObject);
    }
}
