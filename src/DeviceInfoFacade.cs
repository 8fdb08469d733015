/*
 * Decides whether the device is treated as mobile or desktop and, for mobile, works out a screen
 * DPI and a diagonal size in inches to tell tablets from phones. The two flags are kept mutually
 * exclusive by their setters, which also raise change events. startInitialising calls Initialise,
 * which measures the screen only while the mobile flag is set. Until then the DPI stays 0, so the
 * size reads 0, and the DPI and size getters throw when the device is not mobile.
 */
using UnityEngine;

public class DeviceInfoFacade : InitialisationObject
{
	private const string LOG_TAG = "[DeviceInfoFacade] ";

	private const bool IS_MOBILE_DEFAULT = true;
	private const bool IS_DESKTOP_DEFAULT = false;

	//Defaults until device data available
	private static bool _isMobile = IS_MOBILE_DEFAULT;
	private static bool _isDesktop = IS_DESKTOP_DEFAULT;

	public static bool _pIsMobile
	{
		get { return _isMobile; }

		private set
		{
			if( _isMobile != value )
			{
				_isMobile = value;

				if( _pOnIsMobileChanged != null )
				{
					_pOnIsMobileChanged();
				}

				//Force _isDesktop
				if( _isMobile )
				{
					// Only a true value forces the other flag, so setting desktop to false here
					// skips its own forcing branch and the two setters cannot recurse.
					_pIsDesktop = false;
				}
			}
		}
	}
	public static bool _pIsDesktop
	{
		get { return _isDesktop; }

		private set
		{
			if( _isDesktop != value )
			{
				_isDesktop = value;

				if( _pOnIsDesktopChanged != null )
				{
					_pOnIsDesktopChanged();
				}

				//Force _isMobile
				if( _isDesktop )
				{
					_pIsMobile = false;
				}
			}
		}
	}

	public static event System.Action _pOnIsMobileChanged;
	public static event System.Action _pOnIsDesktopChanged;

	private static float _mobileScreenDpi = 0f;

	private const float MOBILE_SCREEN_SIZE_MIN = 1.5f;
	private const float MOBILE_SCREEN_SIZE_MAX = 20f;
	private const float MOBILE_SCREEN_SIZE_DEFAULT = 5f;

	public static float _pMobileScreenDpi
	{
		get
		{
			if( !_isMobile )
			{
				throw new System.Exception( "Can't get mobile screen DPI, because device is not mobile" );
			}

			return _mobileScreenDpi;
		}
	}
	public static float _pMobileScreenSizeInches
	{
		get
		{
			if( !_isMobile )
			{
				throw new System.Exception( "Can't get mobile screen size, because device is not mobile" );
			}

			if( _mobileScreenDpi <= 0f )
			{
				return 0f;
			}

			// Diagonal in pixels over DPI. For example, 1080x1920 at 440 dpi gives about 2203 px,
			// or 2203 / 440 ≈ 5.0 inches.
			return Mathf.Sqrt( Screen.width * Screen.width + Screen.height * Screen.height ) / _mobileScreenDpi;
		}
	}

	private const float TABLET_SCREEN_SIZE_MIN = 6.9f;

	public static bool _pIsTabletSize
	{
		get
		{
			// The short-circuit reads the size only when mobile, so the size getter's exception is
			// never reached from here.
			return _isMobile && _pMobileScreenSizeInches >= TABLET_SCREEN_SIZE_MIN;
		}
	}

	public static bool _pIsTablet
	{
		get
		{
			if( !_isMobile )
			{
				return false;
			}

			return _pIsTabletSize;
		}
	}

#region STATIC

	public static void Initialise()
	{
		if( _isMobile )
		{
			//Screen data
			InitialiseMobileScreenSize();
		}
	}
	
#endregion

#region InitialisationObject inheritance	
	
	public override void startInitialising()
	{
        // Initialise runs synchronously, so the state is already FINISHED when this method
        // returns.
        _currentState = InitialisationState.INITIALISING;

		Initialise();

        _currentState = InitialisationState.FINISHED;
	}
	
#endregion

#region Screen size

	private static void InitialiseMobileScreenSize()
	{
		//Mobile
		_mobileScreenDpi = GetMobileScreenDpi();

		float screenDiagonalPx = Mathf.Sqrt( Screen.width * Screen.width + Screen.height * Screen.height );

		Debug.Log( LOG_TAG + string.Format( "Screen resolution = {0}x{1}", Screen.width, Screen.height ) );
		Debug.Log( LOG_TAG + string.Format( "Mobile screen DPI = {0}", (int)_mobileScreenDpi ) );
		Debug.Log( LOG_TAG + string.Format( "Mobile screen size = {0} inch", screenDiagonalPx / _mobileScreenDpi ) );
	}

	/// <summary>
	/// On some Android devices Screen.dpi equals 0
	/// </summary>
	/// <returns>The screen dpi</returns>
	private static float GetMobileScreenDpi()
	{
		float dpi = Screen.dpi;

		//Square
		float widthInches = Screen.width / dpi;
		float heightInches = Screen.height / dpi;
		
		//Order
		float shortSideInches, longSideInches;
		
		if( widthInches < heightInches )
		{
			shortSideInches = widthInches;
			longSideInches = heightInches;
		}
		else
		{
			shortSideInches = heightInches;
			longSideInches = widthInches;
		}

		// The divisions above run before this check. With float maths a zero dpi yields infinity
		// rather than an exception, and this branch returns before those values are used.
		if( dpi <= 0f )
		{
			//Warning
			Debug.LogWarning( LOG_TAG + "Screen.dpi = " + dpi );

			return GuestimateMobileScreenDpi();
		}
		else if( shortSideInches < MOBILE_SCREEN_SIZE_MIN )
		{
			//Warning
			Debug.LogWarning( LOG_TAG + "Implied screen size too small: " + shortSideInches );

			return GuestimateMobileScreenDpi();
		}
		else if( longSideInches > MOBILE_SCREEN_SIZE_MAX )
		{
			//Warning
			Debug.LogWarning( LOG_TAG + "Implied screen size too large: " + longSideInches );

			return GuestimateMobileScreenDpi();
		}

		return dpi;
	}

	/// <summary>
	/// Guestimates the screen dpi when Screen.dpi is wrong
	/// </summary>
	/// <returns>The screen dpi</returns>
	private static float GuestimateMobileScreenDpi()
	{
		//Warning
		Debug.LogWarning( LOG_TAG + "Guestimating Screen DPI" );

		// Assumes a 5 inch diagonal. For example, 1080x1920 gives about 2203 / 5 ≈ 441 dpi, so the
		// computed screen size then comes out at exactly 5 inches.
		return Mathf.Sqrt( Screen.width * Screen.width + Screen.height * Screen.height ) / MOBILE_SCREEN_SIZE_DEFAULT;
	}

#endregion

}
