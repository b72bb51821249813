/*
 * Abstract boss fist; subclasses supply position, width, name and hit handling.
 */
using UnityEngine;

public abstract class CBossFist
{
    protected CBossFist()
    {
    }
    /// <summary>
    /// Example: x 100 and width 40 give (80, 120).
    /// </summary>
    public Vector2 GetBoundX()
    {
        float halfw = width * 0.5f;
        return new Vector2(transform.position.x - halfw, transform.position.x + halfw);
    }
    public abstract Transform transform { get; }
    public abstract float width { get; }
    public abstract void OnHit(CDamageUnit unit);
    public abstract string name { get; }
}
