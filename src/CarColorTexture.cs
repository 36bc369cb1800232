/*
 * Gives each car a random paint colour when it starts. One random RGB colour goes on every
 * material whose name contains "Body", and materials whose name contains "Window" become a fixed
 * glossy metallic blue.
 */
using UnityEngine;

public class CarColorTexture : MonoBehaviour
{
    private MeshRenderer _meshRenderer;
    // Start is called before the first frame update
    void Start()
    {
        _meshRenderer = gameObject.GetComponent<MeshRenderer>();

        // Picked once per car, with each channel between 0 and 1, so all body materials share it.
        Color color = new Color(Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f), Random.Range(0.0f, 1.0f));

        // Renderer.materials returns per-renderer instances, so the changes affect only this car.
        foreach (var m in _meshRenderer.materials)
        {
            if (m.name.Contains("Body"))
            {
                m.color = color;
                m.EnableKeyword("_METALLICGLOSSMAP");
                m.SetFloat("_GlossMapScale", 0.86f);
                m.SetFloat("_Metallic", 1f);
            }


            if (m.name.Contains("Window"))
            {
                m.EnableKeyword("_METALLICGLOSSMAP");
                m.color = new Color(0.1f, 0.1f, .8f);
                m.SetFloat("_GlossMapScale", 1);
                m.SetFloat("_Metallic", 1);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
    }
}
