/*
 * Each frame, reads the texture size from the Image on this object, or from the RawImage when
 * there is no Image, and writes width divided by height into the AspectRatioFitter, so the fitter
 * follows whatever texture is shown.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MaskableGraphic))]
[RequireComponent(typeof(AspectRatioFitter))]
[ExecuteInEditMode]
public class AspectRatioEditor : MonoBehaviour
{
    private AspectRatioFitter aspectRatioFitter;
    private RawImage rawImage;
    private Image image;
    /// <summary>
    /// Last size written to the fitter; starting at zero means a zero size never triggers a write.
    /// </summary>
    private Vector2 previousSize = Vector2.zero;

    void Awake()
    {
        aspectRatioFitter = GetComponent<AspectRatioFitter>();
        image = GetComponent<Image>();
        rawImage = GetComponent<RawImage>();
    }

    void Update()
    {        
            Vector2 size = Vector2.zero;

            // An Image wins over a RawImage when both exist; the RawImage is read only when
            // GetComponent found no Image.
            if (image == null)
            {
                if (rawImage != null && rawImage.mainTexture != null)
                    size = new Vector2(rawImage.mainTexture.width, rawImage.mainTexture.height);
            }
            else if (image.mainTexture != null)
            {
                size = new Vector2(image.mainTexture.width, image.mainTexture.height);
            }

            // With no texture the ratio is never written. Writes happen only when the texture size
            // changes. Example: 1920x1080 gives 1.777.
            if (previousSize != size && size.y != 0)
            {
                previousSize = size;
                aspectRatioFitter.aspectRatio = size.x / size.y;
            }
    }
}
