/*
 * Scrolls the mesh's texture by scrollSpeed per second each frame; HideUV stops the scrolling and
 * hides the mesh.
 */
using UnityEngine;

public class UVOffsetAnimation : MonoBehaviour
{
    public MeshRenderer uvRenderer;
    public Vector2 scrollSpeed = new Vector2(0.5f, 0f);

    void Update()
    {
        uvRenderer.material.mainTextureOffset += scrollSpeed * Time.deltaTime;
    }

    public void HideUV()
    {
        enabled = false;
        uvRenderer.enabled = false;
    }
}
