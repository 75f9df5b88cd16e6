/*
 * Maps player, category, action and layout ids to named integer constants so callers can address
 * input by name rather than by raw numbers. Rewired's attributes give each constant a friendly
 * name, and each action also gets a category name. The four static classes hold no state and do
 * not call one another; the namespace is all that groups them. Because every value is a const, it
 * is compiled into each caller, so a change here only takes effect once the code that uses it is
 * rebuilt.
 */
namespace RewiredConsts
{
    /// <summary>
    /// Player ids run 0 to 3 without gaps. The system id sits far outside that range, so a loop
    /// over 0..3 reaches all four players and never the system one.
    /// </summary>
    public static class PlayerConst
    {
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "System")]
		public const int SYSTEM = 9999999;
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player0")]
		public const int PLAYER0 = 0;
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player1")]
		public const int PLAYER1 = 1;
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player2")]
		public const int PLAYER2 = 2;
        [Rewired.Dev.PlayerIdFieldInfo(friendlyName = "Player3")]
		public const int PLAYER3 = 3;
    }
}

namespace RewiredConsts
{
    /// <summary>
    /// Category ids are not consecutive (0, 1, 2, 8). Do not use them as array indexes, and do not
    /// take the highest value as the number of categories. Their names match the categoryName
    /// strings on the ActionConst attributes: Default, UI, Game and Worldmap.
    /// </summary>
    public static class CategoryConst
    {
        public const int DEFAULT = 0;
        public const int UI = 1;
        public const int GAME = 2;
        public const int WORLDMAP = 8;
    }
}

namespace RewiredConsts
{
    /// <summary>
    /// Action ids are grouped by category, not sorted by value, and the numbering has gaps. For
    /// example, 14, 15 and 19 to 21 are unused, so the ids cannot be walked as a range. Before
    /// adding a new id, check the whole list for clashes, since nothing here stops two constants
    /// from sharing a value.
    /// </summary>
    public static class ActionConst
    {
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "MouseY")]
        public const int MOUSEX = 0;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "MouseY")]
        public const int MOUSEY = 1;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "MouseLeftButton")]
        public const int MOUSELEFTBUTTON = 2;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "MouseRightButton")]
        public const int MOUSERIGHTBUTTON = 3;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "MouseWheel")]
        public const int MOUSEWHEEL = 4;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "MouseMiddleButton")]
        public const int MOUSEMIDDLEBUTTON = 5;
        /// <summary>
        /// The two extra mouse buttons are Default actions, but their ids 10 and 11 come after the
        /// UI ids 6 to 9. A category cannot be read off a numeric range.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "MouseExtraButton1")]
        public const int MOUSEEXTRABUTTON1 = 10;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Default", friendlyName = "MouseExtraButton2")]
        public const int MOUSEEXTRABUTTON2 = 11;
        /// <summary>
        /// The UI block starts at 6, right after the Default ids 0 to 5. It then jumps to 33 and
        /// above, so its members are spread across several ranges.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Horizontal")]
        public const int UIHORIZONTAL = 6;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Vertical")]
        public const int UIVERTICAL = 7;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Submit")]
        public const int UISUBMIT = 8;
        /// <summary>
        /// UI Cancel (9) and Game Cancel (97) share a friendly name but have different ids and
        /// categories. Reading one does not report input for the other.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Cancel")]
        public const int UICANCEL = 9;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Page Forward")]
        public const int UIPAGEFORWARD = 33;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Page Backward")]
        public const int UIPAGEBACKWARD = 34;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Buy")]
        public const int UIBUY = 35;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "To New")]
        public const int UITONEW = 36;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Up")]
        public const int UIUP = 70;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Down")]
        public const int UIDOWN = 71;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Left")]
        public const int UILEFT = 72;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Right")]
        public const int UIRIGHT = 73;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Code Up")]
        public const int UICODEUP = 76;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Code Down")]
        public const int UICODEDOWN = 77;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "UI Delete")]
        public const int UIDELETE = 82;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "UI Toggle")]
        public const int UITOGGLE = 83;
        /// <summary>
        /// UI and Game each have an action named Map, with ids 88 and 89. Code that checks only one
        /// of them will miss input mapped to the other.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Map")]
        public const int UIMAP = 88;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "UI", friendlyName = "Unpause")]
        public const int UIUNPAUSE = 91;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "Steer Left Right")]
        public const int STEER = 12;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "NextAction")]
        public const int NEXTACTION = 13;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "PrevAction")]
        public const int PREVACTION = 17;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "Boost")]
        public const int BOOST = 16;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "Jump")]
        public const int JUMP = 18;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "CursorVertical")]
        public const int CURSORVERTICAL = 79;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "CursorHorizontal")]
        public const int CURSORHORIZONTAL = 80;
        /// <summary>
        /// Game Pause is 22, while Worldmap Pause is 100 and UI Unpause is 91. Pausing and
        /// unpausing in different categories go through separate ids.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "Pause")]
        public const int PAUSE = 22;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "ToggleColor")]
        public const int TOGGLECOLOR = 78;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "Map")]
        public const int MAP = 89;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "CamVertical")]
        public const int CAMVERTICAL = 93;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "CamHorizontal")]
        public const int CAMHORIZONTAL = 94;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "Interact")]
        public const int INTERACT = 95;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "Invalid")]
        public const int INVALID = 96;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "Cancel")]
        public const int CANCEL = 97;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "Zoom")]
        public const int ZOOM = 98;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "FocusSelection")]
        public const int FOCUSSELECTION = 99;
        /// <summary>
        /// ConfirmAction is 118, the highest action id. It is listed under Game but comes after all
        /// the Worldmap ids 100 to 117.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Game", friendlyName = "ConfirmAction")]
        public const int CONFIRMACTION = 118;
        /// <summary>
        /// The Worldmap ids fill 100 to 117 with gaps at 101, 103 to 105 and 110 to 111. Game's 118
        /// follows directly after.
        /// </summary>
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Worldmap", friendlyName = "Pause")]
        public const int WORLDMAPPAUSE = 100;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Worldmap", friendlyName = "Jump to current location")]
        public const int WORLDMAPCURRENT = 102;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Worldmap", friendlyName = "Right")]
        public const int WORLDMAPRIGHT = 106;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Worldmap", friendlyName = "Left")]
        public const int WORLDMAPLEFT = 107;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Worldmap", friendlyName = "Down")]
        public const int WORLDMAPDOWN = 108;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Worldmap", friendlyName = "Up")]
        public const int WORLDMAPUP = 109;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Worldmap", friendlyName = "Previous Location")]
        public const int WORLDMAPPREV = 112;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Worldmap", friendlyName = "Next Location")]
        public const int WORLDMAPNEXT = 113;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Worldmap", friendlyName = "ZoomOut")]
        public const int WORLDMAPZOOMOUT = 114;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Worldmap", friendlyName = "Confirm")]
        public const int WORLDMAPCONFIRM = 115;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Worldmap", friendlyName = "Vertical")]
        public const int WORLDMAPVERTICAL = 116;
        [Rewired.Dev.ActionIdFieldInfo(categoryName = "Worldmap", friendlyName = "Horizontal")]
        public const int WORLDMAPHORIZONTAL = 117;
    }
}

namespace RewiredConsts
{
    /// <summary>
    /// Layout ids are split by controller type into nested classes, and every DEFAULT is 0 in its
    /// own class. A reference needs its class, for example LayoutConst.Joystick.DEFAULT, to say
    /// which controller type it means.
    /// </summary>
    public static class LayoutConst
    {

        public static class Keyboard
        {
            public const int DEFAULT = 0;
        }

        public static class Mouse
        {
            public const int DEFAULT = 0;
        }

        public static class CustomController
        {
            public const int DEFAULT = 0;
        }

        public static class Joystick
        {
            public const int DEFAULT = 0;
            /// <summary>
            /// Joystick is the only controller type with a second layout. Its id is 3, not 1, so
            /// layout ids are not counted up from DEFAULT.
            /// </summary>
            public const int SWITCH = 3;
        }
    }
}
