using BepInEx;
using UnityEngine;
using System;
using BepInEx.Configuration;

namespace RepoFPSCounter
{
    // FPS counter colors
    public enum FPSColor
    {
        Green = 0,
        White = 1,
        Red = 2,
        Blue = 3,
        Cyan = 4,
        Yellow = 5,
        Magenta = 6,
        Pink = 7,
        Black = 8,
    }

    // Enum available screen position for FPS counter
    public enum ScreenPosition
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        MiddleLeft = 3,
        MiddleRight = 4,
        BottomLeft = 5,
        BottomCenter = 6,
        BottomRight = 7,
    }

    // Unity plugin entry point
    [BepInPlugin("com.SelmeVan.REPO_FPS_Counter", "REPO FPS Counter", "1.0.3")]
    public class FPSPlugin : BaseUnityPlugin
    {
        // Config entries
        private ConfigEntry<bool> enableFPS;
        private ConfigEntry<int> fontSize;
        private ConfigEntry<FPSColor> selectedColor;
        private ConfigEntry<ScreenPosition> selectedPosition;

        // Styles for the GUI
        private GUIStyle style;
        private GUIStyle shadowStyle;

        // Calculates FPS
        private float deltaTime = 0.0f;

        // Initialize the config and binds config entries
        void Awake()
        {
            // General config options for users
            this.enableFPS = Config.Bind("General", "Enable FPS Counter", true, "Toggle the FPS counter on or off.");
            // BepInEx limits the configured value to 10 to 80.
            this.fontSize = Config.Bind("Appearance", "Font Size", 25, new ConfigDescription("Set the font size of the FPS text.", new AcceptableValueRange<int>(10, 80)));
            this.selectedColor = Config.Bind("Appearance", "Text Color", FPSColor.Green, "Select the text color for the FPS counter.");
            this.selectedPosition = Config.Bind("Appearance", "Position", ScreenPosition.TopLeft, "Select the screen position for the FPS counter.");
        }

        // Every frame, this function calculated the smoothed delta time
        void Update()
        {
            // While disabled the average freezes, so after re-enabling it starts from the old
            // value and settles over later frames.
            if (!enableFPS.Value) return; // If the fps should be displayed. if not, return

            // Exponential moving average: each frame moves the value 10% toward the latest frame
            // time. For example, 0.020 s and a 0.010 s frame give 0.019 s. Unscaled time keeps
            // pause or slow-motion time scale out of the reading.
            deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f; // Smooth out the delta time to calculate an accurate FPS counter
        }

        void OnGUI()
        {
            // Stop if FPS should not be shown
            if (!enableFPS.Value) return;

            // Initialize the style if not already done
            if (this.style == null)
            {
                // Created once. Every property is then reassigned on each call so config changes
                // show up without a restart.
                this.style = new GUIStyle();
                this.shadowStyle = new GUIStyle();
            }

            // Get alignment and apply styling
            TextAnchor align = GetAlignment(selectedPosition.Value);
            // Both styles need the same anchor, or the shadow drifts away from the text inside the
            // 300x100 box.
            this.style.alignment = align;
            this.shadowStyle.alignment = align;
            
            this.style.fontSize = fontSize.Value;
            this.style.normal.textColor = GetColor(selectedColor.Value);

            // Shadow style uses black color so that FPS text is better visible on brighter scenes
            this.shadowStyle.fontSize = fontSize.Value;
            this.shadowStyle.normal.textColor = Color.black;

            // Accurate FPS
            float fps = 1.0f / deltaTime;
            // The "0." format rounds to a whole number, so 59.6 shows as "60 FPS".
            string text = string.Format("{0:0.} FPS", fps);

            // Calculate position and size of the drawn text
            Rect rect = GetRect(selectedPosition.Value);
            // Offset one pixel right and down so the black copy shows as a shadow behind the
            // coloured text.
            Rect shadowPosition = new Rect(rect.x + 1, rect.y + 1, rect.width, rect.height);
            
            // GUI rendering
            GUI.Label(shadowPosition, text, this.shadowStyle); // Shadow renders first (bottom), then the text renders on top.
            GUI.Label(rect, text, this.style); // This renders the text that was set above.
        }

        // Function to get the Unity text anchor value for the selected screen position.
        TextAnchor GetAlignment(ScreenPosition position)
        {
            switch (position)
            {
                case ScreenPosition.TopLeft: return TextAnchor.UpperLeft;
                case ScreenPosition.TopCenter: return TextAnchor.UpperCenter;
                case ScreenPosition.TopRight: return TextAnchor.UpperRight;
                
                case ScreenPosition.MiddleLeft: return TextAnchor.MiddleLeft;
                case ScreenPosition.MiddleRight: return TextAnchor.MiddleRight;
                
                case ScreenPosition.BottomLeft: return TextAnchor.LowerLeft;
                case ScreenPosition.BottomCenter: return TextAnchor.LowerCenter;
                case ScreenPosition.BottomRight: return TextAnchor.LowerRight;
                
                // Values outside the enum fall back to the top left, matching the GetRect default.
                default: return TextAnchor.UpperLeft;
            }
        }

        // Function to get the position and size of the drawn label
        Rect GetRect(ScreenPosition position)
        {
            // The text is anchored inside a fixed 300x100 box, so the box and the anchor must name
            // the same corner. At 1920 wide, TopRight gives x = 1920 - 300 - 10 = 1610.
            int spacing = 10, width = 300, height = 100;

            switch (position)
            {
                case ScreenPosition.TopLeft: return new Rect(spacing, spacing, width, height);
                case ScreenPosition.TopCenter: return new Rect((Screen.width - width) / 2f, spacing, width, height);
                case ScreenPosition.TopRight: return new Rect(Screen.width - width - spacing, spacing, width, height);

                case ScreenPosition.MiddleLeft: return new Rect(spacing, (Screen.height - height) / 2f, width, height);
                case ScreenPosition.MiddleRight: return new Rect(Screen.width - width - spacing, (Screen.height - height) / 2f, width, height);

                case ScreenPosition.BottomLeft: return new Rect(spacing, Screen.height - height - spacing, width, height);
                case ScreenPosition.BottomCenter: return new Rect((Screen.width - width) / 2f, Screen.height - height - spacing, width, height);
                case ScreenPosition.BottomRight: return new Rect(Screen.width - width - spacing, Screen.height - height - spacing, width, height);

                default: return new Rect(spacing, spacing, width, height);
            }
        }

        // Function for choosing what color is selected and get the right color
        Color GetColor(FPSColor color)
        {
            switch (color)
            {
                case FPSColor.White: return Color.white;
                case FPSColor.Red: return Color.red;
                case FPSColor.Blue: return Color.blue;
                case FPSColor.Cyan: return Color.cyan;
                case FPSColor.Yellow: return Color.yellow;
                case FPSColor.Green: return Color.green;
                case FPSColor.Magenta: return Color.magenta;
                case FPSColor.Pink: return new Color(1f, 0.41f, 0.71f);
                case FPSColor.Black: return Color.black;
                default: return Color.green;
            }
        }
    }
}
