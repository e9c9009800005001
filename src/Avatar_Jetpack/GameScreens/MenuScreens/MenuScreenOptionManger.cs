/*
 * Holds a vertical list of menu entries and the index of the selected one. Update reads up and
 * down input, moves the selection with wrap-around, and advances the scale and colour animation.
 * Draw renders fixed screen rectangles from the global menu textures. The plain layout is used
 * when no parameters are given. The options layout adds a header rectangle and shadowed parameter
 * text. OptionSelected turns the index into a GenericOptions value for the owning screen.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Avatar_Jetpack.GameScreens.MenuScreens
{
    public class MenuScreenOptionManger
    {
        public Vector2 InitialPosition;
        public Vector2 YSpace;
        public float YSpacing;

        List<string> MenuItems = new List<string>();
        public List<string> MenuOptionParameters = new List<string>();

        public float InitalScale;
        public float SelectedScale;
        List<float> Scales = new List<float>();
        List<Color> Colors = new List<Color>();

        /// <summary>
        /// These are the target colours that UpdateScales blends each entry towards.
        /// </summary>
        Color SelectedColor = new Color(55, 183, 211);
        Color UnselectedColor = new Color(250, 247, 200);
        public SpriteFont Font;

        /// <summary>
        /// This index always starts at 0. NextOption and PreviousOption keep it between 0 and the
        /// item count minus 1.
        /// </summary>
        int SelectedIndex = 0;

        /// <summary>
        /// Each rectangle is used as both the destination and the source when drawing. The menu
        /// textures are therefore laid out at screen coordinates, and each entry shows its own
        /// slice.
        /// </summary>
        public List<Rectangle> ItemRectangles;
        Rectangle OptionRectangle;

        bool Options = false;

        float ScaleSpeed = .05f;

        public MenuScreenOptionManger(Vector2 Position, float YSpacing, List<string> Options, SpriteFont Font)
        {
            Initilize(Position, YSpacing, Options, Font);
            ItemRectangles = new List<Rectangle>();
            for (int I = 0; I < Options.Count; I++)
            {
                // Entries are 48 pixels tall and stacked from y = 218. For example, entry 2 covers
                // y = 314 to 362.
                ItemRectangles.Add(new Rectangle(120, 218 + (I * 48), 358, 48));
            }
            this.Options = false;
        }

        public MenuScreenOptionManger(Vector2 Position, float YSpacing, List<string> Options, List<string> OptionsParameters, SpriteFont Font)
        {
            MenuOptionParameters = OptionsParameters;
            Initilize(Position, YSpacing, Options, Font);
            this.Options = true;
            // The options layout draws a fixed header rectangle and starts the entries lower, at y
            // = 265 instead of 218.
            OptionRectangle = new Rectangle(234, 200, 109, 63);
            ItemRectangles = new List<Rectangle>();
            for (int I = 0; I < Options.Count; I++)
            {
                ItemRectangles.Add(new Rectangle(120, 265 + (I * 48), 358, 48));
            }
        }

        /// <summary>
        /// Both constructors call this method to set spacing, scales and font. The options
        /// constructor stores the parameter list first.
        /// </summary>
        void Initilize(Vector2 Position, float YSpacing, List<string> Options, SpriteFont Font)
        {
            InitialPosition = Position;
            this.YSpacing = YSpacing;
            YSpace.X = 0;
            YSpace.Y = YSpacing;

            SelectedScale = .8f;
            InitalScale = .5f;

            // The caller's list is stored by reference, not copied. Later changes to it change the
            // menu's item count.
            MenuItems = Options;

            Scales = new List<float>();

            for (int I = 0; I < Options.Count; I++)
            {
                // Each entry starts at the unselected scale and colour, so the first updates
                // animate only the selected entry.
                Scales.Add(InitalScale);
                Colors.Add(UnselectedColor);
            }
            this.Font = Font;
        }

        public void Update()
        {
            if (Game1.GameHelper.CheckInput(Buttons.DPadDown) || Game1.GameHelper.CheckInput(Buttons.LeftThumbstickDown)||Game1.GameHelper.CheckInput(Keys.Down))
            {
                NextOption();
            }

            if (Game1.GameHelper.CheckInput(Buttons.DPadUp) || Game1.GameHelper.CheckInput(Buttons.LeftThumbstickUp) || Game1.GameHelper.CheckInput(Keys.Up))
            {
                PreviousOption();
            }
            UpdateScales();
        }

        public void Draw(SpriteBatch sprite)
        {
            if (!Options)
            {
                for (int I = 0; I < MenuItems.Count; I++)
                {
                    // All entries are drawn unselected first. The selected slice is then drawn
                    // over its own rectangle.
                    sprite.Draw(GlobalModelLibrary.MainMenuUnselected, ItemRectangles[I], ItemRectangles[I], Color.White);
                }
                sprite.Draw(GlobalModelLibrary.MainMenuSelected, ItemRectangles[SelectedIndex], ItemRectangles[SelectedIndex], Color.White);
            }
            else
            {

                sprite.Draw(GlobalModelLibrary.MainMenuOptionsUnselected, OptionRectangle, OptionRectangle, Color.White);
                for (int I = 0; I < MenuItems.Count; I++)
                {
                    sprite.Draw(GlobalModelLibrary.MainMenuOptionsUnselected, ItemRectangles[I], ItemRectangles[I], Color.White);
                }

                sprite.Draw(GlobalModelLibrary.MainMenuOptionsSelected, ItemRectangles[SelectedIndex], ItemRectangles[SelectedIndex], Color.White);
                Vector2 LabelSize = new Vector2(600, 50);
                for (int I = 0; I < MenuOptionParameters.Count; I++)
                {
                    sprite.DrawString(Font, MenuOptionParameters[I], InitialPosition + I * YSpace + Vector2.One, Color.Black, 0, Vector2.Zero, .4f, SpriteEffects.None, 0);
                    sprite.DrawString(Font, MenuOptionParameters[I], InitialPosition + I * YSpace, Color.White, 0, Vector2.Zero, .4f, SpriteEffects.None, 0);
                }
            }
        }

        public enum GenericOptions
        {
            FirstOption,
            SecondOption,
            ThirdOption,
            ForthOption,
            FifthOption,
            SixthOption,
            SeventhOption,
            EighthOption,
        }

        /// <summary>
        /// The index is cast directly to the enum. Indices above 7 give values with no name.
        /// </summary>
        public GenericOptions OptionSelected()
        {
            return (GenericOptions)SelectedIndex;
        }

        /// <summary>
        /// Each call moves 5% of the remaining distance towards the target. For example, a scale of
        /// .5 moving towards .8 becomes .515, then about .529.
        /// </summary>
        public void UpdateScales()
        {
            for (int I = 0; I < Scales.Count; I++)
            {
                if (I == SelectedIndex)
                {
                    // Animate the scale of the selected menu item.
                    Scales[I] = MathHelper.Lerp(Scales[I], SelectedScale, ScaleSpeed);
                    Colors[I] = Color.Lerp(Colors[I], SelectedColor, ScaleSpeed);
                }
                else
                {
                    // If this entry is not selected, make sure it
                    // has the standard appearance.
                    Scales[I] = MathHelper.Lerp(Scales[I], InitalScale, ScaleSpeed);
                    Colors[I] = Color.Lerp(Colors[I], UnselectedColor, ScaleSpeed);
                }
            }
        }

        public void NextOption()
        {
            // The selection wraps around. With four items, stepping down from index 3 returns to
            // 0.
            if (SelectedIndex < MenuItems.Count - 1)
            {
                SelectedIndex++;
            }
            else
            {
                SelectedIndex = 0;
            }
        }

        public void PreviousOption()
        {
            if (SelectedIndex > 0)
            {
                SelectedIndex--;
            }
            else
            {
                // Stepping up from the first entry wraps to the last one.
                SelectedIndex = MenuItems.Count - 1;
            }
        }

    }
}
