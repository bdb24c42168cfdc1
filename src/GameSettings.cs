/*
 * Keeps the camera rotation speed in step across the OrbitRig, a slider, its label and PlayerPrefs
 * under "RotationSpeed". ResetDefault also restores music, sound levels and graphics quality.
 */
using UnityEngine;
using UnityEngine.UI;
using com.ootii.Cameras;

public class GameSettings : MonoBehaviour
{
    public Menu menu;
    public Music music;
    public SoundMixer soundMixer;
    public OrbitRig orbitRig;
    public Slider CameraSpeedSlider;
    public Text SpeedValue;
    public int speed;
    

    // Start is called before the first frame update
    void Start()
    {

        // With a saved value, the slider and rig take it but the label is not set here. Without
        // one, the rig's current speed seeds the slider and label, and nothing is saved.
        if (PlayerPrefs.HasKey("RotationSpeed"))
        {
            speed = PlayerPrefs.GetInt("RotationSpeed", this.speed);
            
            CameraSpeedSlider.value = speed;
            orbitRig.RotationSpeed = speed;
        }
        else
        {
            CameraSpeedSlider.value = orbitRig.RotationSpeed;
            // The cast truncates, so a rig speed of 72.8 is kept and shown as 72.
            speed = (int)orbitRig.RotationSpeed;
            SpeedValue.text = speed.ToString();
        }

        
       

       
    
    }

    public void ChangeSpeed()
    {
        orbitRig.RotationSpeed = CameraSpeedSlider.value;
        // The rig keeps the exact slider value, while the label and saved key get the truncated
        // int: 45.6 is shown and stored as 45.
        speed = (int)orbitRig.RotationSpeed;
        SpeedValue.text = speed.ToString();
        PlayerPrefs.SetInt("RotationSpeed", speed);

    }

    void ResetSpeed()
    {
        // The default of 60 is applied to slider, rig, label and saved key together.
        CameraSpeedSlider.value = 60;
        orbitRig.RotationSpeed = 60;
        speed = (int)orbitRig.RotationSpeed;
        SpeedValue.text = speed.ToString();
        PlayerPrefs.SetInt("RotationSpeed", speed);
    }

    public void ResetDefault()
    {

        // OnOffMusic is called only while music is off, so music that is already on is left alone.
        if (music.OnMusic == false)
        {
            music.OnOffMusic();
        }
            soundMixer.ResetLevels();
            ResetSpeed();
            menu.ResetQuality();
        
        
    }
}
