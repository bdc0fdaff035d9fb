/*
 * Plays the intro camera animation from a point chosen by the current level. It starts a fade when
 * the clip completes, then hands control to gameplay 0.2 of a clip-length later, or at once after
 * Skip is called.
 */
using UnityEngine;

public class Cinematic : MonoBehaviour
{
    private bool skip = false;
    public string[] places;
    public Transform[] camCivilianPoints;
    public Transform points;
    public Animator cameraFader;
    public Animator cinamaticCameraAnimator;

    // Use this for initialization
    void Start()
    {
        // Current is used as a 1-based level number, so level 1 reads element 0.
        points.transform.position = camCivilianPoints[LevelManager.Instance.Current - 1].transform.position;
        cinamaticCameraAnimator.Play("IntroScene");
        skip = false;

    }

    // Update is called once per frame
    void Update()
    {
        if (cinamaticCameraAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
        {
            cameraFader.SetBool("Fade", true);
        }
        // Nothing here stops this branch from running again on later frames once its condition
        // holds.
        if (cinamaticCameraAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.2 || skip == true)
        {
            LevelManager.Instance.ShowInstruction();
            LevelManager.Instance.StartGamePlay();
            
        } 
    }

    public void Skip()
    {
        skip = true;
    }
}
