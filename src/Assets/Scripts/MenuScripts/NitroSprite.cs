/*
 * Routes presses and releases of on-screen controls to the player car singleton Acar.Instance. The
 * GameObject's name picks the action: NitroSprite gives full throttle plus nitro, Torque gives
 * throttle, and Brake sets _braking.
 */
using UnityEngine;

public class NitroSprite : MonoBehaviour
{
    void OnPress(bool pressed)
    {
        if (pressed){
        switch(name)
        {
            case "NitroSprite":
                Acar.Instance.TorqueInput=1f;
                Acar.Instance.UseNitro();
                break;
            case "Torque":
                Acar.Instance.TorqueInput=1f;
                    break;
            case "Brake":
                Acar.Instance._braking=true;
                break;
        }
        }else{
            // On release, every one of the three controls zeroes TorqueInput, and NitroSprite and
            // Brake also call DisableBrakeNitro.
            switch(name)
            {
            case "NitroSprite":
                Acar.Instance.TorqueInput=0f;
                Acar.Instance.DisableBrakeNitro();
                break;
            case "Torque":
                Acar.Instance.TorqueInput=0f;
                break;
            case "Brake":
                Acar.Instance.TorqueInput=0f;
                Acar.Instance.DisableBrakeNitro();
                break;
            }
        }
    }
   
}
