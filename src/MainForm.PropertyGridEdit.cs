/*
 * Takes each value edited in the shared property grid and writes it to whichever object the editor
 * has selected. The grid therefore serves as one editor for behaviour cues, behaviours, polygon
 * vertices, particles, appearance sets and spray nodes. The handler checks the selection fields in
 * a fixed order, and only the first non-null one receives the edit. Each branch finds the edited
 * row by its Key, or by its Caption compared with localized text from messages. It then casts the
 * row to the grid item type that branch expects, writes the value and sets projectModified.
 * Particle, appearance and spray edits first pass a Duplicate of the object to AddToOperationList,
 * and cue mode changes rebuild the grid.
 */
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;
using VSDComponents;
using Infragistics.Win.UltraWinDock;
using VSDSupport.Particles;
using Localization;
using Infragistics.Win.UltraWinEditors;

namespace ParticleGenerator
{
    public partial class MainForm : System.Windows.Forms.Form
    {
        #region void properties_vsdPropertyGrid_OnValueChanged(VSDPropertyValueChangedEventArgs e)
        /// <summary>
        /// Receives the changed grid row in e.Item and, for nested rows, its parent row in
        /// e.Parent. Within each selection the tests are separate ifs, not else-ifs, so every test
        /// runs on each call; one edit matches one test as long as the keys and localized captions
        /// differ. Each cast assumes the row type the grid built for that key or caption, and a row
        /// of another type would raise InvalidCastException at the cast. The result is the change
        /// to the selected object plus the projectModified flag.
        /// </summary>
        private void properties_vsdPropertyGrid_OnValueChanged(VSDPropertyValueChangedEventArgs e)
        {
            // A selected behaviour takes priority over every other selection. Because of the
            // else-if chain, polygon, particle, appearance and spray selections are ignored while
            // selectedBehavior is set.
            if (selectedBehavior != null)
            {
                // GetSelectedCue gives the cue chosen inside the behaviour, or null. That result
                // decides whether the edit goes to the cue's modifiers or to the behaviour's own
                // settings.
                BehaviorCue tmpBehaviorCue = GetSelectedCue();

                // With a cue selected, the row is matched against modifier settings. Modifiers is
                // indexed by position: 0 Color, 1 ColorIndex, 2 Size, 3 Gravity, 4 Spray, 5
                // Movement, 6 CueTime, 7 VectorBase, 8 AdvancedMovement, 9 Smoke, 10 CoreLight, 11
                // Glow. The branches that reach index 11 therefore need the cue to hold at least
                // twelve modifiers.
                if (tmpBehaviorCue != null)
                {
                    // Color modifier, Mode.
                    if (e.Item.Key == "ActionColor")
                    {
                        // The grid's enum list is zero-based, but mode is stored one-based.
                        // Choosing the first entry (SelectedIndex 0) stores mode 1, and choosing
                        // the third entry (SelectedIndex 2) stores mode 3.
                        tmpBehaviorCue.Modifiers[0].mode = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex + 1;
                        // The grid is rebuilt from the cue's new state, and it is given the index
                        // of the cue just edited so it stays on that cue. Only mode changes
                        // trigger this rebuild; value edits below leave the grid as it is.
                        SetPropertyGridContent(GetSelectedCueIndex());
                        projectModified = true;
                    }

                    // ColorIndex modifier, Mode.
                    if (e.Item.Key == "ActionColorIndex")
                    {
                        // Same one-based mapping as the Color mode, applied to the ColorIndex
                        // modifier at position 1.
                        tmpBehaviorCue.Modifiers[1].mode = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex + 1;
                        SetPropertyGridContent(GetSelectedCueIndex());
                        projectModified = true;
                    }

                    // Size modifier, Mode.
                    if (e.Item.Key == "ActionSize")
                    {
                        // Size mode, modifier position 2; SelectedIndex 0 again stores 1.
                        tmpBehaviorCue.Modifiers[2].mode = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex + 1;
                        SetPropertyGridContent(GetSelectedCueIndex());
                        projectModified = true;
                    }

                    // Gravity modifier, Mode.
                    if (e.Item.Key == "ActionGravity")
                    {
                        // Gravity mode at modifier position 3.
                        tmpBehaviorCue.Modifiers[3].mode = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex + 1;
                        SetPropertyGridContent(GetSelectedCueIndex());
                        projectModified = true;
                    }

                    // Spray modifier, Mode.
                    if (e.Item.Key == "ActionSpray")
                    {
                        // Spray mode at modifier position 4.
                        tmpBehaviorCue.Modifiers[4].mode = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex + 1;
                        SetPropertyGridContent(GetSelectedCueIndex());
                        projectModified = true;
                    }

                    // Movement modifier, Mode.
                    if (e.Item.Key == "ActionMovement")
                    {
                        // Movement mode at modifier position 5.
                        tmpBehaviorCue.Modifiers[5].mode = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex + 1;
                        SetPropertyGridContent(GetSelectedCueIndex());
                        projectModified = true;
                    }

                    // CueTime modifier, Mode.
                    if (e.Item.Key == "ActionCueTime")
                    {
                        // CueTime mode at modifier position 6.
                        tmpBehaviorCue.Modifiers[6].mode = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex + 1;
                        SetPropertyGridContent(GetSelectedCueIndex());
                        projectModified = true;
                    }

                    // VectorBase modifier, Mode.
                    if (e.Item.Key == "ActionVectorBase")
                    {
                        // VectorBase mode at position 7. Positions 8 to 11 get no mode branch in
                        // this handler; only their values are written below.
                        tmpBehaviorCue.Modifiers[7].mode = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex + 1;
                        SetPropertyGridContent(GetSelectedCueIndex());
                        projectModified = true;
                    }

                    // Color modifier.
                    if (e.Item.Key == "Importer_Color_Red" || e.Item.Key == "Importer_Color_RedIncrement" || e.Item.Key == "Importer_Color_RedMin")
                    {
                        // Rows matched by Key are the importer text fields, read as
                        // VSDPropertyGridItemString. The red value, increment and minimum keys all
                        // write slot 0 of importerString, so whichever of the three is edited
                        // replaces the same string. The maximum keys use slots 3 to 5 below.
                        tmpBehaviorCue.Modifiers[0].importerString[0] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_Color_Green" || e.Item.Key == "Importer_Color_GreenIncrement" || e.Item.Key == "Importer_Color_GreenMin")
                    {
                        // Green mirrors red one slot up: its value, increment and minimum keys
                        // share slot 1.
                        tmpBehaviorCue.Modifiers[0].importerString[1] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_Color_Blue" || e.Item.Key == "Importer_Color_BlueIncrement" || e.Item.Key == "Importer_Color_BlueMin")
                    {
                        // Blue's three keys share slot 2, which completes slots 0 to 2 for the
                        // per-channel strings.
                        tmpBehaviorCue.Modifiers[0].importerString[2] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_Color_RedMax")
                    {
                        // The red maximum has its own slot 3, so a red min/max pair keeps two
                        // strings, in slots 0 and 3.
                        tmpBehaviorCue.Modifiers[0].importerString[3] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_Color_GreenMax")
                    {
                        // Green maximum in slot 4, three above green's shared slot 1.
                        tmpBehaviorCue.Modifiers[0].importerString[4] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_Color_BlueMax")
                    {
                        // Blue maximum in slot 5, three above blue's shared slot 2.
                        tmpBehaviorCue.Modifiers[0].importerString[5] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }

                    // ColorIndex modifier.
                    if (e.Item.Key == "Importer_ColorIndex_ColorIndexIncrement")
                    {
                        // ColorIndex keeps a single importer string in slot 0, set only from its
                        // increment key.
                        tmpBehaviorCue.Modifiers[1].importerString[0] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }

                    // Size modifier.
                    if (e.Item.Key == "Importer_Size_SizePercentage" || e.Item.Key == "Importer_Size_SizePercentageIncrement" || e.Item.Key == "Importer_Size_SizePercentageMin")
                    {
                        // Size follows the colour pattern with one channel: value, increment and
                        // minimum share slot 0, and the maximum uses slot 1.
                        tmpBehaviorCue.Modifiers[2].importerString[0] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_Size_SizePercentageMax")
                    {
                        // Size maximum string, slot 1.
                        tmpBehaviorCue.Modifiers[2].importerString[1] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }

                    // Gravity modifier.
                    if (e.Item.Key == "Importer_Gravity_GravityFactor" || e.Item.Key == "Importer_Gravity_GravityFactorIncrement" || e.Item.Key == "Importer_Gravity_GravityFactorMin")
                    {
                        // Gravity uses the same layout as Size: factor, increment and minimum
                        // share slot 0.
                        tmpBehaviorCue.Modifiers[3].importerString[0] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_Gravity_GravityFactorMax")
                    {
                        // Gravity maximum string, slot 1.
                        tmpBehaviorCue.Modifiers[3].importerString[1] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }

                    // Spray modifier.
                    if (e.Item.Key == "Importer_Spray_SprayName")
                    {
                        // Spray keeps only its name string, in slot 0.
                        tmpBehaviorCue.Modifiers[4].importerString[0] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }

                    // Movement modifier.
                    if (e.Item.Key == "Importer_Movement_XMovement" || e.Item.Key == "Importer_Movement_XIncrement")
                    {
                        // Each axis pairs its movement key and increment key on one slot: X is
                        // slot 0, Y is 1 and Z is 2. The range keys take slots 3 to 5.
                        tmpBehaviorCue.Modifiers[5].importerString[0] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_Movement_YMovement" || e.Item.Key == "Importer_Movement_YIncrement")
                    {
                        // Y movement or increment string, slot 1.
                        tmpBehaviorCue.Modifiers[5].importerString[1] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_Movement_ZMovement" || e.Item.Key == "Importer_Movement_ZIncrement")
                    {
                        // Z movement or increment string, slot 2.
                        tmpBehaviorCue.Modifiers[5].importerString[2] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_Movement_XRange")
                    {
                        // X range in slot 3, three above the X movement slot, matching how the
                        // colour maxima sit above their channels.
                        tmpBehaviorCue.Modifiers[5].importerString[3] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_Movement_YRange")
                    {
                        // Y range string, slot 4.
                        tmpBehaviorCue.Modifiers[5].importerString[4] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_Movement_ZRange")
                    {
                        // Z range string, slot 5.
                        tmpBehaviorCue.Modifiers[5].importerString[5] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }

                    // CueTime modifier.
                    if (e.Item.Key == "Importer_CueTime_DurationPercentageIncrement")
                    {
                        // CueTime has only an increment key, stored in slot 0.
                        tmpBehaviorCue.Modifiers[6].importerString[0] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }

                    // VectorBase modifier.
                    if (e.Item.Key == "Importer_VectorBase_PanRotation")
                    {
                        // VectorBase pan rotation string, slot 0.
                        tmpBehaviorCue.Modifiers[7].importerString[0] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_VectorBase_TiltRotation")
                    {
                        // VectorBase tilt rotation string, slot 1.
                        tmpBehaviorCue.Modifiers[7].importerString[1] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }

                    // AdvancedMovement modifier.
                    if (e.Item.Key == "Importer_AdvancedMovement_Drag")
                    {
                        // AdvancedMovement drag string, slot 0, in the modifier at position 8.
                        tmpBehaviorCue.Modifiers[8].importerString[0] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }
                    if (e.Item.Key == "Importer_AdvancedMovement_Fade")
                    {
                        // AdvancedMovement fade string, slot 1.
                        tmpBehaviorCue.Modifiers[8].importerString[1] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }

                    // Smoke modifier.
                    if (e.Item.Key == "Importer_Smoke_Smoke")
                    {
                        // Smoke string, slot 0 of the modifier at position 9.
                        tmpBehaviorCue.Modifiers[9].importerString[0] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }

                    // CoreLight modifier.
                    if (e.Item.Key == "Importer_CoreLight_LightFactor")
                    {
                        // CoreLight factor string, slot 0 of position 10.
                        tmpBehaviorCue.Modifiers[10].importerString[0] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }

                    // Glow modifier.
                    if (e.Item.Key == "Importer_Glow_GlowFactor")
                    {
                        // Glow factor string, slot 0 of position 11.
                        tmpBehaviorCue.Modifiers[11].importerString[0] = ((VSDPropertyGridItemString)e.Item).Value;
                        projectModified = true;
                    }

                    // Color modifier.
                    if (e.Item.Caption == messages.getMessage("TxtPGEColorModifier_Red"))
                    {
                        // Rows matched by caption carry the numeric values and are read as
                        // VSDPropertyGridItemInteger. Captions are compared with
                        // messages.getMessage output, so matching follows the current language's
                        // text. Red writes at position 0 of the Color modifier, green at 4 and
                        // blue at 8.
                        tmpBehaviorCue.Modifiers[0].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEColorModifier_Green"))
                    {
                        // Green writes at position 4, one step of four after red.
                        tmpBehaviorCue.Modifiers[0].WriteInteger(4, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEColorModifier_Blue"))
                    {
                        // Blue writes at position 8.
                        tmpBehaviorCue.Modifiers[0].WriteInteger(8, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEColorModifier_RedIncrement"))
                    {
                        // The increment captions reuse positions 0, 4 and 8, like the plain value
                        // captions. Value, increment and minimum therefore share storage for each
                        // channel.
                        tmpBehaviorCue.Modifiers[0].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEColorModifier_GreenIncrement"))
                    {
                        // Green increment shares position 4 with the green value.
                        tmpBehaviorCue.Modifiers[0].WriteInteger(4, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEColorModifier_BlueIncrement"))
                    {
                        // Blue increment shares position 8.
                        tmpBehaviorCue.Modifiers[0].WriteInteger(8, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEColorModifier_RedMin"))
                    {
                        // Red minimum also writes position 0.
                        tmpBehaviorCue.Modifiers[0].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEColorModifier_GreenMin"))
                    {
                        // Green minimum, position 4.
                        tmpBehaviorCue.Modifiers[0].WriteInteger(4, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEColorModifier_BlueMin"))
                    {
                        // Blue minimum, position 8.
                        tmpBehaviorCue.Modifiers[0].WriteInteger(8, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEColorModifier_RedMax"))
                    {
                        // The maxima sit after the three shared channel values: red at 12, green
                        // at 16, blue at 20. For example, with red minimum 10 and red maximum 200,
                        // position 0 holds 10 and position 12 holds 200.
                        tmpBehaviorCue.Modifiers[0].WriteInteger(12, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEColorModifier_GreenMax"))
                    {
                        // Green maximum, position 16.
                        tmpBehaviorCue.Modifiers[0].WriteInteger(16, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEColorModifier_BlueMax"))
                    {
                        // Blue maximum, position 20.
                        tmpBehaviorCue.Modifiers[0].WriteInteger(20, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }

                    // ColorIndex modifier.
                    if (e.Item.Caption == messages.getMessage("TxtPGEColorIndexModifier_ColorIndexIncrement"))
                    {
                        // ColorIndex increment is a single integer at position 0.
                        tmpBehaviorCue.Modifiers[1].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }

                    // Size modifier.
                    if (e.Item.Caption == messages.getMessage("TxtPGESizeModifier_SizePercentage"))
                    {
                        // Size value, increment and minimum all write position 0; only the maximum
                        // uses position 4.
                        tmpBehaviorCue.Modifiers[2].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGESizeModifier_SizePercentageIncrement"))
                    {
                        // Size increment, position 0.
                        tmpBehaviorCue.Modifiers[2].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGESizeModifier_SizePercentageMin"))
                    {
                        // Size minimum, position 0.
                        tmpBehaviorCue.Modifiers[2].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGESizeModifier_SizePercentageMax"))
                    {
                        // Size maximum at position 4, just after the single shared value.
                        tmpBehaviorCue.Modifiers[2].WriteInteger(4, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }

                    // Gravity modifier.
                    if (e.Item.Caption == messages.getMessage("TxtPGEGravityModifier_GravityFactor"))
                    {
                        // Gravity uses the Size layout: factor, increment and minimum at position
                        // 0.
                        tmpBehaviorCue.Modifiers[3].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEGravityModifier_GravityFactorIncrement"))
                    {
                        // Gravity increment, position 0.
                        tmpBehaviorCue.Modifiers[3].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEGravityModifier_GravityFactorMin"))
                    {
                        // Gravity minimum, position 0.
                        tmpBehaviorCue.Modifiers[3].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEGravityModifier_GravityFactorMax"))
                    {
                        // Gravity maximum, position 4.
                        tmpBehaviorCue.Modifiers[3].WriteInteger(4, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }

                    // Spray modifier.
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayModifier_SprayName"))
                    {
                        // The Spray row is an enum. The text of its selected entry, from
                        // GetSelectedEnum, is written as a string at position 0 rather than as an
                        // index.
                        tmpBehaviorCue.Modifiers[4].WriteString(0, ((VSDPropertyGridItemEnum)e.Item).GetSelectedEnum());
                        projectModified = true;
                    }

                    // Movement modifier.
                    if (e.Item.Caption == messages.getMessage("TxtPGEMovementModifier_XMovement"))
                    {
                        // Movement values are floats, read through VSDPropertyGridItemFloat and
                        // written with WriteFloat; X, Y and Z use positions 0, 4 and 8. ShowCues
                        // is called after every Movement write, which none of the other modifier
                        // branches here do.
                        tmpBehaviorCue.Modifiers[5].WriteFloat(0, ((VSDPropertyGridItemFloat)e.Item).Value);
                        projectModified = true;
                        ShowCues();
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEMovementModifier_YMovement"))
                    {
                        // Y movement, position 4, followed by ShowCues.
                        tmpBehaviorCue.Modifiers[5].WriteFloat(4, ((VSDPropertyGridItemFloat)e.Item).Value);
                        projectModified = true;
                        ShowCues();
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEMovementModifier_ZMovement"))
                    {
                        // Z movement, position 8, followed by ShowCues.
                        tmpBehaviorCue.Modifiers[5].WriteFloat(8, ((VSDPropertyGridItemFloat)e.Item).Value);
                        projectModified = true;
                        ShowCues();
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEMovementModifier_XIncrement"))
                    {
                        // The increment captions reuse positions 0, 4 and 8, sharing storage with
                        // the plain movement values.
                        tmpBehaviorCue.Modifiers[5].WriteFloat(0, ((VSDPropertyGridItemFloat)e.Item).Value);
                        projectModified = true;
                        ShowCues();
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEMovementModifier_YIncrement"))
                    {
                        // Y increment, position 4.
                        tmpBehaviorCue.Modifiers[5].WriteFloat(4, ((VSDPropertyGridItemFloat)e.Item).Value);
                        projectModified = true;
                        ShowCues();
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEMovementModifier_ZIncrement"))
                    {
                        // Z increment, position 8.
                        tmpBehaviorCue.Modifiers[5].WriteFloat(8, ((VSDPropertyGridItemFloat)e.Item).Value);
                        projectModified = true;
                        ShowCues();
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEMovementModifier_XRange"))
                    {
                        // The ranges take positions 12, 16 and 20, the same layout as the colour
                        // maxima.
                        tmpBehaviorCue.Modifiers[5].WriteFloat(12, ((VSDPropertyGridItemFloat)e.Item).Value);
                        projectModified = true;
                        ShowCues();
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEMovementModifier_YRange"))
                    {
                        // Y range, position 16.
                        tmpBehaviorCue.Modifiers[5].WriteFloat(16, ((VSDPropertyGridItemFloat)e.Item).Value);
                        projectModified = true;
                        ShowCues();
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEMovementModifier_ZRange"))
                    {
                        // Z range, position 20.
                        tmpBehaviorCue.Modifiers[5].WriteFloat(20, ((VSDPropertyGridItemFloat)e.Item).Value);
                        projectModified = true;
                        ShowCues();
                    }

                    // CueTime modifier.
                    if (e.Item.Caption == messages.getMessage("TxtPGECueTimeModifier_DurationPercentageIncrement"))
                    {
                        // CueTime duration increment is an integer at position 0.
                        tmpBehaviorCue.Modifiers[6].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }

                    // VectorBase modifier.
                    if (e.Item.Caption == messages.getMessage("TxtPGEVectorBaseModifier_PanRotation"))
                    {
                        // VectorBase pan rotation is an integer at position 0.
                        tmpBehaviorCue.Modifiers[7].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEVectorBaseModifier_TiltRotation"))
                    {
                        // Tilt rotation at position 4.
                        tmpBehaviorCue.Modifiers[7].WriteInteger(4, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }

                    // AdvancedMovement modifier.
                    if (e.Item.Caption == messages.getMessage("TxtPGEAdvancedMovementModifier_Drag"))
                    {
                        // AdvancedMovement drag at position 0.
                        tmpBehaviorCue.Modifiers[8].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                    if (e.Item.Caption == messages.getMessage("TxtPGEAdvancedMovementModifier_Fade"))
                    {
                        // Fade at position 4.
                        tmpBehaviorCue.Modifiers[8].WriteInteger(4, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }

                    // Smoke modifier.
                    if (e.Item.Caption == messages.getMessage("TxtPGESmokeModifier_Smoke"))
                    {
                        // Smoke value at position 0.
                        tmpBehaviorCue.Modifiers[9].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }

                    // CoreLight modifier.
                    if (e.Item.Caption == messages.getMessage("TxtPGECoreLightModifier_Caption"))
                    {
                        // CoreLight and Glow are each a single integer at position 0, matched by
                        // their caption messages.
                        tmpBehaviorCue.Modifiers[10].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }

                    // Glow modifier.
                    if (e.Item.Caption == messages.getMessage("TxtPGEGlowModifier_Caption"))
                    {
                        // Glow value, modifier position 11.
                        tmpBehaviorCue.Modifiers[11].WriteInteger(0, ((VSDPropertyGridItemInteger)e.Item).Value);
                        projectModified = true;
                    }
                }
                else
                {
                    // With no cue selected, the edit applies to the behaviour itself. Looping
                    // comes from a boolean row.
                    if (e.Item.Caption == messages.getMessage("TxtPGEBehaviorProperties_Looping"))
                    {
                        selectedBehavior.Looping = ((VSDPropertyGridItemBoolean)e.Item).Value;
                        projectModified = true;
                    }

                    if (e.Item.Caption == messages.getMessage("TxtPGEBehaviorProperties_PathType"))
                    {
                        // PathType uses the same one-based mapping as the modifier modes:
                        // SelectedIndex 1 stores 2. Unlike mode changes, this does not rebuild the
                        // grid.
                        selectedBehavior.PathType = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex + 1;
                        projectModified = true;
                    }
                }
            }
            else if (selectedPolygonContainer != null)
            {
                // Vertex coordinates are edited only when exactly one vertex is selected. A null
                // array or a multi-vertex selection leaves the edit unapplied. The single element
                // is what GetVertex takes to find the vertex.
                if (selectedVertex != null && selectedVertex.Length == 1)
                {
                    if (e.Item.Caption == messages.getMessage("TxtPGEPolygonContainerForm_XCoordinate"))
                    {
                        // The coordinate is assigned on the object GetVertex returns, so the
                        // container's vertex changes in place. AddToOperationList is not called
                        // for vertex edits.
                        selectedPolygonContainer.GetVertex(selectedVertex[0]).X = ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }

                    if (e.Item.Caption == messages.getMessage("TxtPGEPolygonContainerForm_YCoordinate"))
                    {
                        // Y coordinate, written the same way.
                        selectedPolygonContainer.GetVertex(selectedVertex[0]).Y = ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }

                    if (e.Item.Caption == messages.getMessage("TxtPGEPolygonContainerForm_ZCoordinate"))
                    {
                        // Z coordinate, written the same way.
                        selectedPolygonContainer.GetVertex(selectedVertex[0]).Z = ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }
                }
            }
            else if (selectedParticle != null)
            {
                // tmpIndex stays -1 until one of the enum branches reads the selection.
                int tmpIndex = -1;

                // Change Spray.
                if (e.Item.Caption == messages.getMessage("TxtPGEParticleForm_SprayName"))
                {
                    // AddToOperationList receives a Duplicate of the particle taken before any
                    // field changes, so the stored copy holds the prior values. Each particle
                    // branch repeats this step before its own write.
                    AddToOperationList(selectedParticle.Duplicate());
                    // Entry 0 of the enum list means no spray. Entry n maps to library spray n -
                    // 1.
                    tmpIndex = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex;
                    if (tmpIndex != 0)
                    {
                        // For example, SelectedIndex 3 reads get_Spray(2).Name. The particle
                        // stores the name, not the index.
                        selectedParticle.SprayName = library.get_Spray(tmpIndex - 1).Name;
                    }
                    else
                    {
                        // Selecting the leading entry clears the link by storing an empty name.
                        selectedParticle.SprayName = "";
                    }
                    projectModified = true;
                }

                // Change Appearance.
                if (e.Item.Caption == messages.getMessage("TxtPGEParticleForm_AppearanceName"))
                {
                    AddToOperationList(selectedParticle.Duplicate());
                    tmpIndex = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex;
                    if (tmpIndex != 0)
                    {
                        // Appearance containers use the same off-by-one mapping: SelectedIndex 1
                        // names the library's first container, and 0 clears the name.
                        selectedParticle.AppearanceContainerName = library.get_AppearanceContainer(tmpIndex - 1).Name;
                    }
                    else
                    {
                        selectedParticle.AppearanceContainerName = "";
                    }
                    projectModified = true;
                }

                // Change Mesh.
                if (e.Item.Caption == messages.getMessage("TxtPGEParticleForm_MeshName"))
                {
                    AddToOperationList(selectedParticle.Duplicate());
                    tmpIndex = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex;
                    if (tmpIndex != 0)
                    {
                        // Meshes map to library polygon containers in the same way; index 0 clears
                        // PolygonContainerName.
                        selectedParticle.PolygonContainerName = library.get_PolygonContainer(tmpIndex - 1).Name;
                    }
                    else
                    {
                        selectedParticle.PolygonContainerName = "";
                    }
                    projectModified = true;
                }

                // Change MeshResize.
                if (e.Item.Caption == messages.getMessage("TxtPGEParticleForm_MeshResizeFactor"))
                {
                    AddToOperationList(selectedParticle.Duplicate());
                    // The resize factor is a float written straight to the particle, with no
                    // bounds applied here.
                    selectedParticle.PolygonContainerResizeFactor = ((VSDPropertyGridItemFloat)e.Item).Value;
                    projectModified = true;
                }
            }
            else if (selectedAppearanceContainer != null)
            {
                // selectedSetIndex of -1 means no appearance set is chosen, and the edit is then
                // dropped. Otherwise it selects the appearance through GetAppearance.
                if (selectedSetIndex != -1)
                {
                    // Bitmap
                    if (e.Item.Caption == messages.getMessage("TxtPGEAppearanceForm_Bitmap"))
                    {
                        AddToOperationList(selectedAppearanceContainer.Duplicate());
                        // The bitmap row reports the chosen bitmap's index, which is stored as
                        // BitmapID. The container is duplicated into the operation list before the
                        // write.
                        selectedAppearanceContainer.GetAppearance(selectedSetIndex).BitmapID =
                            ((VSDPropertyGridItemBitmapArray)e.Item).SelectedBitmapIndex;
                        projectModified = true;
                    }
                    // SizePercentual
                    if (e.Item.Caption == messages.getMessage("TxtPGEAppearanceForm_SizeInPercentual"))
                    {
                        AddToOperationList(selectedAppearanceContainer.Duplicate());
                        // SizePercentual is read as a float and written to the same selected
                        // appearance.
                        selectedAppearanceContainer.GetAppearance(selectedSetIndex).SizePercentual =
                            ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }
                }
            }
            else if (selectedSpray != null)
            {
                // Spray edits also need a selected node; -1 skips them.
                if (selectedSetIndex != -1)
                {
                    // The node is looked up once by selectedSetIndex, and every branch below
                    // writes through this reference. selectedSetIndex must therefore be a valid
                    // position in NodeList.Nodes.
                    SprayDataNode tmpSet = selectedSpray.NodeList.Nodes[selectedSetIndex];

                    // Bitmap
                    if (e.Item.Caption == messages.getMessage("TxtPGEAppearanceForm_Bitmap"))
                    {
                        // This Bitmap caption is the same message used for appearance sets. It
                        // reaches this branch only when no appearance container is selected,
                        // because of the else-if order.
                        AddToOperationList(selectedSpray.Duplicate());
                        tmpSet.BitmapID = ((VSDPropertyGridItemBitmapArray)e.Item).SelectedBitmapIndex;
                        projectModified = true;
                    }

                    // ColorIndex
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_ColorIndex"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // ColorIndex is read as an integer and written to the node.
                        tmpSet.ColorIndex = ((VSDPropertyGridItemInteger)e.Item).Value;
                        projectModified = true;
                    }

                    // DirectionX
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_DirectionX"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // Direction components are floats written one axis per caption.
                        tmpSet.DirectionX = ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }

                    // DirectionY
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_DirectionY"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // Y direction component.
                        tmpSet.DirectionY = ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }

                    // DirectionZ
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_DirectionZ"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // Z direction component.
                        tmpSet.DirectionZ = ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }

                    // FinalDistance
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_FinalDistance"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // FinalDistance, a float.
                        tmpSet.FinalDistance = ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }

                    // MovementType
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_MovementType"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // MovementType keeps the zero-based SelectedIndex as it is, unlike cue
                        // modes and PathType, which add one.
                        tmpSet.MovementType = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex;
                        projectModified = true;
                    }

                    // StartDistanceType
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_StartDistanceType"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // StartDistanceType is also stored zero-based.
                        tmpSet.StartDistanceType = ((VSDPropertyGridItemEnum)e.Item).SelectedIndex;
                        projectModified = true;
                    }

                    // MinX
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_MinX"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // StartDistanceX, Y and Z each hold Min and Max. Minima and maxima come
                        // from separate captions, and this handler does not compare them.
                        tmpSet.StartDistanceX.Min = ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }

                    // MinY
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_MinY"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // Y start distance minimum.
                        tmpSet.StartDistanceY.Min = ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }

                    // MinZ
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_MinZ"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // Z start distance minimum.
                        tmpSet.StartDistanceZ.Min = ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }

                    // MaxX
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_MaxX"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // X start distance maximum.
                        tmpSet.StartDistanceX.Max = ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }

                    // MaxY
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_MaxY"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // Y start distance maximum.
                        tmpSet.StartDistanceY.Max = ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }

                    // MaxZ
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_MaxZ"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // Z start distance maximum.
                        tmpSet.StartDistanceZ.Max = ((VSDPropertyGridItemFloat)e.Item).Value;
                        projectModified = true;
                    }

                    // CustomSize
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_CustomSize"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // CustomSize is stored as an int flag: a ticked box gives 1 and a cleared
                        // one gives 0.
                        tmpSet.CustomSize = ((VSDPropertyGridItemBoolean)e.Item).Value ? 1 : 0;
                        projectModified = true;
                    }

                    // CustomAmplitude
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_CustomAmplitude"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // CustomAmplitude uses the same 1/0 mapping.
                        tmpSet.CustomAmplitude = ((VSDPropertyGridItemBoolean)e.Item).Value ? 1 : 0;
                        projectModified = true;
                    }

                    // CustomAmplitudePercentage
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_CustomAmplitudePercentage"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // The amplitude percentage is an integer written to
                        // CustomAmplitudePercentual.
                        tmpSet.CustomAmplitudePercentual = ((VSDPropertyGridItemInteger)e.Item).Value;
                        projectModified = true;
                    }

                    // Glittering
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_Glittering"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // Glittering is stored as 1 or 0.
                        tmpSet.Glittering = ((VSDPropertyGridItemBoolean)e.Item).Value ? 1 : 0;
                        projectModified = true;
                    }

                    // LinkedToHead
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_LinkedToHead"))
                    {
                        AddToOperationList(selectedSpray.Duplicate());
                        // The LinkedToHead row writes HaveFather as 1 or 0.
                        tmpSet.HaveFather = ((VSDPropertyGridItemBoolean)e.Item).Value ? 1 : 0;
                        projectModified = true;
                    }

                    // min
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_Minimum"))
                    {
                        // AlphaRed
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_ColorAmplificationRed"))
                        {
                            // Minimum and Maximum rows share one caption under several parent
                            // rows, so e.Parent.Caption picks which range is edited. For example,
                            // a Minimum under the red colour amplification parent sets
                            // AlphaRed.Min.
                            AddToOperationList(selectedSpray.Duplicate());
                            tmpSet.AlphaRed.Min = ((VSDPropertyGridItemInteger)e.Item).Value;
                            projectModified = true;
                        }
                        // AlphaGreen
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_ColorAmplificationGreen"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // Green colour amplification minimum, an integer.
                            tmpSet.AlphaGreen.Min = ((VSDPropertyGridItemInteger)e.Item).Value;
                            projectModified = true;
                        }
                        // AlphaBlue
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_ColorAmplificationBlue"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // Blue colour amplification minimum, an integer.
                            tmpSet.AlphaBlue.Min = ((VSDPropertyGridItemInteger)e.Item).Value;
                            projectModified = true;
                        }
                        // Size
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_Size"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // The size, rotation speed and amplitude ranges are floats, so their
                            // rows are read as VSDPropertyGridItemFloat. The colour, quantity and
                            // duration ranges are integers.
                            tmpSet.Size.Min = ((VSDPropertyGridItemFloat)e.Item).Value;
                            projectModified = true;
                        }
                        // DeltaAngle
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_RotationSpeed"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // The rotation speed parent maps to DeltaAngle.
                            tmpSet.DeltaAngle.Min = ((VSDPropertyGridItemFloat)e.Item).Value;
                            projectModified = true;
                        }
                        // Amplitude
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_Amplitude"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // Amplitude minimum, a float.
                            tmpSet.Amplitude.Min = ((VSDPropertyGridItemFloat)e.Item).Value;
                            projectModified = true;
                        }
                        // Quantity
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_Quantity"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // Quantity minimum, an integer.
                            tmpSet.Quantity.Min = ((VSDPropertyGridItemInteger)e.Item).Value;
                            projectModified = true;
                        }
                        // Duration
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_Duration"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // Duration minimum, an integer.
                            tmpSet.Duration.Min = ((VSDPropertyGridItemInteger)e.Item).Value;
                            projectModified = true;
                        }
                    }

                    // max
                    if (e.Item.Caption == messages.getMessage("TxtPGESprayForm_Maximum"))
                    {
                        // AlphaRed
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_ColorAmplificationRed"))
                        {
                            // The Maximum rows mirror the Minimum branches, again choosing the
                            // range by the parent caption.
                            AddToOperationList(selectedSpray.Duplicate());
                            tmpSet.AlphaRed.Max = ((VSDPropertyGridItemInteger)e.Item).Value;
                            projectModified = true;
                        }
                        // AlphaGreen
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_ColorAmplificationGreen"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // Green colour amplification maximum.
                            tmpSet.AlphaGreen.Max = ((VSDPropertyGridItemInteger)e.Item).Value;
                            projectModified = true;
                        }
                        // AlphaBlue
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_ColorAmplificationBlue"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // Blue colour amplification maximum.
                            tmpSet.AlphaBlue.Max = ((VSDPropertyGridItemInteger)e.Item).Value;
                            projectModified = true;
                        }
                        // Size
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_Size"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // Size maximum, a float.
                            tmpSet.Size.Max = ((VSDPropertyGridItemFloat)e.Item).Value;
                            projectModified = true;
                        }
                        // DeltaAngle
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_RotationSpeed"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // Rotation speed maximum, stored in DeltaAngle.Max.
                            tmpSet.DeltaAngle.Max = ((VSDPropertyGridItemFloat)e.Item).Value;
                            projectModified = true;
                        }
                        // Amplitude
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_Amplitude"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // Amplitude maximum, a float.
                            tmpSet.Amplitude.Max = ((VSDPropertyGridItemFloat)e.Item).Value;
                            projectModified = true;
                        }
                        // Quantity
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_Quantity"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // Quantity maximum, an integer.
                            tmpSet.Quantity.Max = ((VSDPropertyGridItemInteger)e.Item).Value;
                            projectModified = true;
                        }
                        // Duration
                        if (e.Parent.Caption == messages.getMessage("TxtPGESprayForm_Duration"))
                        {
                            AddToOperationList(selectedSpray.Duplicate());
                            // Duration maximum, an integer, and the last spray range field
                            // handled.
                            tmpSet.Duration.Max = ((VSDPropertyGridItemInteger)e.Item).Value;
                            projectModified = true;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
