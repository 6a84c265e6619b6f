/*
 * After the camera renders, even in edit mode, blits ColorSource to the screen and then discards
 * it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class DrawPost : MonoBehaviour {
    public RenderTexture ColorSource;

    void OnPostRender() {
        if (!enabled)
            return;

        Graphics.Blit(ColorSource, null);

        ColorSource.DiscardContents();
    }
}
