/*
 * Lets a UI Image take clicks only where the sprite pixel under the pointer has alpha above zero.
 * IsRaycastLocationValid turns the screen point into rect-local coordinates and moves the origin
 * to the rect's bottom-left corner. It then maps that point to a texel inside the sprite's region
 * of its texture, aware of the nine-slice borders for Sliced images and proportional otherwise,
 * and tests that texel's alpha. _image is cached once in Start, while the sprite is read again on
 * every query, so sprite swaps are followed.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform), typeof(Image))]
public class CustomShapeButton : MonoBehaviour, ICanvasRaycastFilter
{
    /// <summary>
    /// Set in Start and used by every raycast query, so Start must have run before the first query.
    /// </summary>
    private Image _image;
    private Sprite _sprite;
    
    private void Start()
    {
        _image = GetComponent<Image>();
    }
    
    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        // Read again on each query so a sprite changed at runtime is tested rather than a stale
        // one.
        _sprite = _image.sprite;

        // With 0 and the strict comparison below, any alpha above zero counts as a hit.
        var alphaHitMinimumThreshold = 0;

        var hitbox = (RectTransform)transform;

        Vector2 localRectPosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(hitbox, sp, eventCamera,
            out localRectPosition);

        // The local point is relative to the pivot; adding pivot times size moves the origin to
        // the bottom-left corner. Example: width 200 and pivot.x 0.5 turn local x -100 into 0 and
        // local x 100 into 200.
        var downscaledSpritePoint = new Vector2(localRectPosition.x + hitbox.pivot.x * hitbox.rect.width,
            localRectPosition.y + hitbox.pivot.y * hitbox.rect.height);

        // textureRect is the sprite's pixel rectangle inside its texture, so sprites packed into
        // an atlas read from their own region.
        var spriteRect = _sprite.textureRect;

        var localRect = hitbox.rect;
        
        int pixelX = 0;
        int pixelY = 0;

        switch (_image.type)
        {
            // Borders are kept 1:1 and only the middle band is scaled. Example: rect width 300,
            // left and right borders 20, sprite width 100. x = 160 maps to 20 + 140/260 * 60 ≈
            // 52.3, floored to 52. x = 290 lies past 280, so it maps to 100 - 10 = 90. Both values
            // are offset by spriteRect.x.
            case Image.Type.Sliced:
                var spriteBorders = _sprite.border;

                //X
                if (downscaledSpritePoint.x < spriteBorders.x)
                {
                    //left border
                    pixelX = Mathf.FloorToInt(spriteRect.x + downscaledSpritePoint.x);
                }
                else if (downscaledSpritePoint.x > localRect.width - spriteBorders.z)
                {
                    //right border
                    pixelX = Mathf.FloorToInt(spriteRect.x + spriteRect.width -
                                              (localRect.width - downscaledSpritePoint.x));
                }
                else
                {
                    //middle
                    pixelX = Mathf.FloorToInt(spriteRect.x + spriteBorders.x +
                                              (downscaledSpritePoint.x - spriteBorders.x) /
                                              (localRect.width - spriteBorders.x - spriteBorders.z) *
                                              (spriteRect.width - spriteBorders.x - spriteBorders.z));
                }
                
                //Y
                if (downscaledSpritePoint.y < spriteBorders.y)
                {
                    //bottom border
                    pixelY = Mathf.FloorToInt(spriteRect.y + downscaledSpritePoint.y);
                }
                else if (downscaledSpritePoint.y > localRect.height - spriteBorders.w)
                {
                    //upper border
                    pixelY = Mathf.FloorToInt(spriteRect.y + spriteRect.height -
                                              (localRect.height - downscaledSpritePoint.y));
                }
                else
                {
                    //middle
                    pixelY = Mathf.FloorToInt(spriteRect.y + spriteBorders.y +
                                              (downscaledSpritePoint.y - spriteBorders.y) /
                                              (localRect.height - spriteBorders.y - spriteBorders.w) *
                                              (spriteRect.height - spriteBorders.y - spriteBorders.w));
                }
                break;
            default:
                // Proportional mapping for the other image types. Example: rect width 200, sprite
                // width 64, x = 100 gives 32 plus spriteRect.x.
                pixelX = Mathf.FloorToInt(spriteRect.x + spriteRect.width * downscaledSpritePoint.x / localRect.width);
                pixelY = Mathf.FloorToInt(spriteRect.y + spriteRect.height * downscaledSpritePoint.y / localRect.height);
                break;
        }

        // GetPixel throws UnityException on a texture that is not readable. In that case the
        // filter logs, removes itself with Destroy(this) and reports a miss for this query.
        try
        {
            var pixel = _sprite.texture.GetPixel(pixelX, pixelY);
            return pixel.a > alphaHitMinimumThreshold;
        }
        catch (UnityException)
        {
            Debug.LogError("Mask texture not readable, set your sprite to Texture Type 'Advanced' and check 'Read/Write Enabled'");
            Destroy(this);
            return false;
        }
    }
}
