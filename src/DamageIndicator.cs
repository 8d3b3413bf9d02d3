/*
 * Floats a damage text upward while fading it out, then destroys it once fully transparent;
 * starting from alpha 1 that takes about 50 frames.
 */
using UnityEngine;

public class DamageIndicator : MonoBehaviour
{
    private RectTransform rTransform;
    private TextMesh tMesh;

    void Start ()
    {
        rTransform = GetComponent<RectTransform>();
        tMesh = GetComponent<TextMesh>();
    }

	void Update ()
    {
        // Textmesh will rise and rapidly fade.
        rTransform.position += new Vector3(0, 0.02f, 0);
        tMesh.color += new Color(0, 0, 0, -0.02f);

        if (tMesh.color.a <= 0)
            Destroy(gameObject);
	}
}
