using UnityEngine;

/// <summary>
/// Places a rect relative to one of nine anchor points on a screen of the given size.
/// </summary>
public class CUILocate
{
    /// <summary>
    /// The order matters: value % 3 is the column (0 left, 1 center, 2 right) and value / 3 is the
    /// row (0 top, 1 center, 2 bottom).
    /// </summary>
    public enum LocateMode
    {
        LEFT_TOP,
        CENTER_TOP,
        RIGHT_TOP,
        LEFT_CENTER,
        CENTER_CENTER,
        RIGHT_CENTER,
        LEFT_BOTTOM,
        CENTER_BOTTOM,
        RIGHT_BOTTOM,
    }


    //Preset size of screen
    private int _EnvironmentWidth                       = 0;
    private int _EnvironmentHeight                      = 0;


    // Set enviroment screen
    public CUILocate( int screenWidth ,int screenHeight  )
    {
        _EnvironmentWidth = screenWidth;
        _EnvironmentHeight = screenHeight;
    }

    // Calculate align rect point
    // mode : {0  - left/top, 1 - center, 2 - right/bottom}
    // wnd : wnd size
    // screen : screen size
    private static float _CalcAlignPoint( int mode, float wnd, int screen )
    {
        // Example: mode 1, wnd 100, screen 800 gives 400 - 50 = 350, which centers the window.
        // Mode 2 gives 800 - 100 = 700, which puts its far edge on the screen edge.
        return screen * ( 0.5f * mode ) - wnd * ( 0.5f * mode );
    }


    //Query draw rectangle with size args
    static public Rect QueryRect( Rect wnd, LocateMode mode, int environmentWidth, int environmentHeight)
    {
        float alignX = _CalcAlignPoint( (int)mode % 3, wnd.width, environmentWidth );
        float alignY = _CalcAlignPoint( (int)mode / 3, wnd.height, environmentHeight );
        // wnd.x and wnd.y are offsets from the anchored position, not absolute coordinates.
        return new Rect( alignX + wnd.x, alignY + wnd.y, wnd.width, wnd.height );
    }

    //Query draw rectangle with individual parameters
    static public Rect QueryRect( float x, float y, float width, float height, 
        LocateMode mode , int environmentWidth, int environmentHeight )
    {
        return QueryRect( new Rect( x, y, width, height ), mode, environmentWidth, environmentHeight  );
    }


    //Query draw rectangle without LocateModel
    static public Rect QueryRect(Rect wnd, int environmentWidth, int environmentHeight)
    {
        // With LEFT_TOP both alignments are 0, so the rect comes back unchanged.
        return QueryRect( wnd.x, wnd.y, wnd.width, wnd.height, LocateMode.LEFT_TOP,environmentWidth,environmentHeight );
    }


    //Query draw rectangle with individual parameters without LocateModel
    static public Rect QueryRect( float x, float y, float width, float height, int environmentWidth, int environmentHeight )
    {
        return QueryRect( x, y, width, height, LocateMode.LEFT_TOP,environmentWidth,environmentHeight );
    }


    //Query draw rectangle with class parameters
    public Rect QueryRect( float x, float y, float width, float height, LocateMode mode )
    {
        // Uses the screen size given to the constructor.
        return QueryRect( x, y, width, height, mode, _EnvironmentWidth, _EnvironmentHeight );
    }

};
