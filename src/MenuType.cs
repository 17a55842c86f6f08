/*
 * Numbers the six settings menus, platform through headset, with consecutive values 0 to 5.
 */
using UWPAdvance.View;

namespace UWPAdvance
{
    public enum MenuType : int
    {
        MenuType_Platform = 0,
        MenuType_Mapping =1,
        MenuType_Sticks = 2,
        MenuType_Trigger = 3,
        MenuType_Vibration = 4,     
        MenuType_Headset = 5

    }

}
