/*
 * Plays the logo animation once, waits mSplashScreenSecondDuration seconds, then shows the static
 * logo and loads the game-flow scene.
 */
using UnityEngine;

public class SplashScreen : MonoBehaviour
{
    public SkeletonAnimation mLogoAnimation;
    public GameObject mStaticLogo;

    public float mSplashScreenSecondDuration = 5f;

    void Start()
    {
        mLogoAnimation.state.SetAnimation(0, "play", false);

        // Turns the duration into an absolute Time.time deadline.
        mSplashScreenSecondDuration += Time.time;
    }

    void Update()
    {
        if(Time.time > mSplashScreenSecondDuration)
        {
            mStaticLogo.gameObject.SetActive(true);

            UnityEngine.SceneManagement.SceneManager.LoadScene("GameFlow_Test", UnityEngine.SceneManagement.LoadSceneMode.Single);
        }
    }
}
