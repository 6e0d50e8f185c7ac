/*
 * Matches scene effects to the quality level: the colour lookup filter and fog are on at quality
 * index 2 and off at any other level.
 */
using UnityEngine;
using DigitalRuby.SimpleLUT;

public class PostProcessController : MonoBehaviour
{


    public SimpleLUT lUT;

    void Start()
    {

        ChangeSettings();
    }



    /// <summary>
    /// Public so it can be called again after the quality level changes; Start only applies it
    /// once.
    /// </summary>
    public void ChangeSettings()
    {


        if (QualitySettings.GetQualityLevel() == 2)
        {
            lUT.enabled = true;
            if (!RenderSettings.fog)
            {
                RenderSettings.fog = true;
            }
        }
        else
        {
            lUT.enabled = false;
            if (RenderSettings.fog)
            {
                RenderSettings.fog = false;
            }
        }
    }

}
