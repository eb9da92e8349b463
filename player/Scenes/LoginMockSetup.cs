using UnityEngine;

namespace Player
{
    // "LoginMock" (test scene): the login canvas bound to a MockLogin with forceFailLogin set; the login reports CantConnect.
    public static class LoginMockSetup
    {
        public static void Build()
        {
            MockLogin model = new GameObject("MockLogin").AddComponent<MockLogin>();
            model.forceFailLogin = true;
            model._updatesText = "Checking for updates...";
            foreach (HudLoginComponent component in LoginSetup.BuildUi())
            {
                component.SetHudLoginModel(model);
            }
        }
    }
}
