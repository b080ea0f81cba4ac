/*
 * Photo mode. Opening it pauses the game, hides the other UI and reparents the main camera under
 * photoModeParent, which drag, pinch and twist gestures then move within bounds. Those bounds come
 * from the screenshot camera's frustum at a fixed distance and are stored as initialRect on entry.
 * TakePhoto renders the screenshot camera into a texture, flashes, shows the result on a polaroid
 * and offers Share; gestures are ignored while that photo is up. Leaving restores the menu state,
 * time scale, engine sound and the camera's parent and pose.
 */
using UnityEngine;
using SA.Common.Pattern;

public class PhotoModeUI : MonoBehaviour
{
    public MenuTween[] menuItems;
    public CanvasGroup flashCanvasGroup;
    public LoadingModalUI loader;
    bool visible;

    Vector3 originalPosition;

    public Camera screenshotCam;

    public GameObject photoModeParent;

    Rect initialRect, currentRect;

    public MenuScaleTween polaroidTween;
    public MenuTween shareUiTween;
    public MenuTween takePictureButtonTween;

    public UnityEngine.UI.RawImage polaroidImage;

	bool shotPhoto;
	float dpi;

	public UnityEngine.UI.Image watermarkRWSprite;

	public GameObject watermarkCanvas;

    Vector3 previousCameraPosition;
    Quaternion previousCameraRotation;
    Transform previousCameraParent;

    public GameObject uiParentExceptPHotoMode;

	void Awake()
	{
        watermarkRWSprite.sprite = Localisation.TitleScreenSprite();

        Disable();

		// Some devices report a dpi of 0; falling back to 1 keeps the gesture divisions below
		// finite.
		dpi = Screen.dpi > 0f ? Screen.dpi : 1f;
    }

    void UpdateCurrentRect(bool setinitialRect = false)
    {
        // With d = -BATTLE_INITIAL_CAMERA_DISTANCE, visible height is 2·d·tan(fov/2). For example,
        // d = 10 and a 60° field of view give about 11.55, and a 16:9 aspect then gives a width of
        // about 20.5.
        var frustumHeight = 2.0f * -GameValues.BATTLE_INITIAL_CAMERA_DISTANCE * Mathf.Tan(screenshotCam.fieldOfView * 0.5f * Mathf.Deg2Rad);
        var frustumWidth = frustumHeight * screenshotCam.aspect;

        Rect r = new Rect(new Vector2(photoModeParent.transform.position.x - frustumWidth/2f, photoModeParent.transform.position.y - frustumHeight/2f), new Vector2(frustumWidth, frustumHeight));

        if (setinitialRect) {
            initialRect = r;
        }
        else {
            currentRect = r;
        }
    }

    Vector3 ClampPosition(Vector3 pos)
    {
        // x and y may leave the initial rect by at most half the current view size on each side; z
        // stays between the entry depth and -1.
        pos.x = Mathf.Clamp(pos.x, initialRect.xMin - currentRect.width/2f, initialRect.xMax + currentRect.width/2f);
        pos.y = Mathf.Clamp(pos.y, initialRect.yMin - currentRect.height/2f, initialRect.yMax + currentRect.height/2f);
        pos.z = Mathf.Clamp(pos.z, originalPosition.z, -1f);

        return pos;
    }

    public void Pinching(HedgehogTeam.EasyTouch.Gesture gesture)
    {
        if (!visible || shotPhoto)
            return;
        
        UpdateCurrentRect();

        Vector3 position = photoModeParent.transform.position;
        // Dividing by dpi makes a pinch of the same physical size move the camera by the same
        // depth on any screen.
        position.z = position.z + gesture.deltaPinch / dpi;

        position = ClampPosition(position);

        photoModeParent.transform.position = position;

    }

    public void Dragging(HedgehogTeam.EasyTouch.Gesture gesture)
    {

        if (!visible || shotPhoto)
            return;

		UpdateCurrentRect();
        
        Vector3 position = photoModeParent.transform.position;
        // The drag is scaled by dpi and then subtracted below, so the camera moves against the
        // finger and the scene appears to follow it.
        Vector3 move = gesture.deltaPosition / dpi;

        // take into account the rotation
        position = position - photoModeParent.transform.rotation * move;

        position = ClampPosition(position);
        photoModeParent.transform.position = position;

    }


    public void Twisting(HedgehogTeam.EasyTouch.Gesture gesture)
    {
        if (!visible || shotPhoto)
            return;
        
        UpdateCurrentRect();

        // rotate with two-finger gesture
        Vector3 angles = photoModeParent.transform.rotation.eulerAngles;
        // Only the z Euler angle changes, and unlike pans and zooms the rotation has no limits.
        angles.z -= gesture.twistAngle;
        photoModeParent.transform.eulerAngles = angles;

    }

    public void ShowPhotoModeUI()
    {
        if (visible)
            return;

        visible = true;
        shotPhoto = false;

        Game.singleton.SetMenuState(MenuState.PhotoMode, false);
        Game.singleton.SetTimeScale(0f, 0f);

		CustomAnalytics.singleton.LogEvent("photo_mode_show");

		Game.singleton.playerCar.engineSource.Pause();

		Enable();

		foreach (MenuTween t in menuItems) {
			t.startTween();
		}

        takePictureButtonTween.startTween();

        // The screenshot camera's z here becomes the lower depth limit in ClampPosition.
        originalPosition = screenshotCam.transform.position;
        photoModeParent.transform.position = screenshotCam.transform.position;
        photoModeParent.transform.rotation = Quaternion.identity;

        // The main camera's pose and parent are saved before reparenting so HidePhotoModeUI can
        // put them back.
        previousCameraPosition = Camera.main.transform.position;
        previousCameraRotation = Camera.main.transform.rotation;
        previousCameraParent = Camera.main.transform.parent;

        Camera.main.transform.parent = photoModeParent.transform;

        // The initial rect is taken after photoModeParent moves to the screenshot camera, so the
        // bounds centre on the entry view.
        UpdateCurrentRect(setinitialRect: true);

        uiParentExceptPHotoMode.SetActive(false);
    }

    public void HidePhotoModeUI()
    {
        if (!visible)
            return;

        visible = false;

        uiParentExceptPHotoMode.SetActive(true);

        Game.singleton.RestorePreviousMenuState();
        Game.singleton.RestorePreviousTimeScale(0f);
        Game.singleton.playerCar.engineSource.Play();

        foreach (MenuTween t in menuItems) {
            t.reverseTween();
        }

        menuItems[0].reverseTween().setOnComplete(() => {
            Disable();
        });

        Camera.main.transform.parent = previousCameraParent;
        // The pose saved on entry undoes the pans, zooms and twists.
        Camera.main.transform.position = previousCameraPosition;
        Camera.main.transform.rotation = previousCameraRotation;
    }

    void Disable()
    {
		// The watermark canvas is switched along with this object, so it is active only while
		// photo mode is.
		watermarkCanvas.SetActive(false);
        gameObject.SetActive(false);
    }

    void Enable()
    {
        watermarkCanvas.SetActive(true);
        gameObject.SetActive(true);
    }

	Texture2D screenshot;

    public void TakePhoto()
    {
        shotPhoto = true;
        
        // RGB24 with no mipmaps; this texture is kept after capture for display and for Share,
        // until the next photo replaces it.
        if (screenshot != null)
            Destroy(screenshot);
        screenshot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        // A temporary render target with a 24-bit depth buffer; it is destroyed as soon as its
        // pixels have been read.
        RenderTexture renderTexture = new RenderTexture(Screen.width, Screen.height, 24);

        screenshotCam.targetTexture = renderTexture;

        screenshotCam.Render();
        
        // ReadPixels copies from the active render texture, so it must be set before the read and
        // cleared afterwards.
        RenderTexture.active = renderTexture;
        screenshot.ReadPixels(new Rect(0f, 0f, Screen.width, Screen.height), 0, 0);
        // Apply uploads the read pixels so the RawImage can draw them; passing false skips mipmap
        // generation.
        screenshot.Apply(false);

        screenshotCam.targetTexture = null;
        RenderTexture.active = null;
        Destroy(renderTexture);

        // flash
        flashCanvasGroup.alpha = 1f;

        GetComponent<AudioSource>().Play();
        // The flash fades from full to zero over 0.4 s in real time, so it plays even though the
        // time scale is zero.
        LeanTween.value(gameObject, 1f, 0f, 0.4f).setOnUpdate((float val) => {
            flashCanvasGroup.alpha = val;
        }).setEase(LeanTweenType.easeOutSine).setUseEstimatedTime(true);

        polaroidImage.texture = screenshot;
        polaroidTween.startTween();

        shareUiTween.startTween();
        takePictureButtonTween.reverseTween();
        
        CustomAnalytics.singleton.LogEvent("photo_mode_took_picture");
    }

	public void Share()
    {
		UM_ShareUtility.ShareMedia(Localisation.StringForKey(LocaleKey.AppTitle), "#roadwarriorsgame http://share.example/game", screenshot);
        UM_GameServiceManager.Instance.UnlockAchievement(Achievements.TOOK_A_PICTURE_AND_SHARED);
        
		CustomAnalytics.singleton.LogEvent("photo_mode_hit_share");
    }

    void Update()
    {
        if (visible && Input.GetKeyDown(KeyCode.Escape)) {
            GoBackToPause();
        }
    }

    public void GoBackToPause()
    {
        // With no photo up, Escape returns to the pause menu. With a photo up, it only closes the
        // polaroid and share UI and brings back the shutter button for another shot.
        if (!shotPhoto) {
            HidePhotoModeUI();
            Game.singleton.inGameUI.pausePanel.ShowPauzeUI();
        }
        
        shotPhoto = false;
        polaroidTween.reverseTween();
        shareUiTween.reverseTween();
        takePictureButtonTween.startTween();
    }
}
