/*
 * Rebuilds the form's property grid so that it shows the editable values of the current selection:
 * a behavior's generic settings or one of its cues' modifiers, a polygon container vertex, a
 * particle, an appearance, or a spray node. SetPropertyGridContent checks the fields
 * selectedBehavior, selectedPolygonContainer, selectedParticle, selectedAppearanceContainer and
 * selectedSpray in that order. Each non-null field clears the grid and fills it with categories
 * and items, so when several are set, only the last block's content remains. The setIndex argument
 * picks the sub-entry within the selection, and one refresh at the end displays the result.
 */
using System.Drawing;
using System.Windows.Forms;
using VSDComponents;
using VSDSupport.Particles;

namespace ParticleGenerator
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// The value -1 empties the grid, and 999 selects a behavior's own settings instead of a
		/// cue. Any other value is used directly as a position in the cues, appearances or spray
		/// nodes of the current selection, so it must be in range for whichever collection is read.
		/// Categories are built by calling AddCategory on the grid and AddItem on a category, then
		/// casting the returned item to its concrete type to set its value.
		/// </summary>
		public void SetPropertyGridContent(int setIndex)
		{
			// A value of -1 means there is nothing to show. None of the selection blocks below
			// run, even if a selection field is set, because the method returns before reaching
			// them.
			if (setIndex == -1)
			{
				properties_vsdPropertyGrid.ClearCategories();
				// The refresh is needed here because the early return skips the final
				// RefreshCategories at the bottom, and without it the emptied grid would not be
				// displayed.
				properties_vsdPropertyGrid.RefreshCategories();
				return;
			}

			// BehaviorCue Form
			if (selectedBehavior != null)
			{
				// PGCategory receives the visible value items of each modifier, and
				// importerCategory receives the matching importer-string items nested inside it.
				// Both are reassigned for every modifier slot whose mode is positive, so they only
				// ever point at the slot currently being built.
				VSDPropertyGridItemCategory PGCategory, importerCategory;
				VSDPropertyGridItem PGItemType;

				// Both locals start as null and stay null in the 999 branch for importerCategory,
				// which adds no importer items.
				PGCategory = null;
				importerCategory = null;

				// Clearing once before either branch keeps the generic settings and the cue
				// modifiers from mixing with content left over from an earlier call.
				properties_vsdPropertyGrid.ClearCategories();

				// The value 999 is reserved for the behavior as a whole. Every other setIndex
				// reaching this point is treated as a position in selectedBehavior.Cues.
				if (setIndex == 999)
				{
					// Generic Settings
					PGCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGEBehaviorProperties_BehaviorProperties"), "", "");
					// The Looping flag is shown as a boolean item that is read straight from
					// selectedBehavior.Looping and has no importer string.
					PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEBehaviorProperties_Looping"), "", "", VSDPropertyGridItemType.VPG_Boolean);
					((VSDPropertyGridItemBoolean)PGItemType).Value = selectedBehavior.Looping;

					// PathType is stored one-based, and the enum entries are added in the order
					// Linear, Smooth. SelectedIndex = PathType - 1 therefore maps 1 to Linear
					// (index 0) and 2 to Smooth (index 1).
					PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEBehaviorProperties_PathType"), "", "", VSDPropertyGridItemType.VPG_Enum);
					((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEPathType_Linear"), "");
					((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEPathType_Smooth"), "");
					((VSDPropertyGridItemEnum)PGItemType).SelectedIndex = selectedBehavior.PathType - 1;
				}
				else
				{
					// Settings from the selected cue
					int i, type;

					// The cue at setIndex supplies an array of modifiers, each in a fixed slot.
					// The code below reads slots 0 through 11 by position, so Modifiers must hold
					// at least twelve entries.
					BehaviorCue currentBehaviorCue;
					// The same modifier variable is reused for every slot, and mode is read into
					// type right after each reassignment.
					BehaviorModifier modifier;
					
					// The entry is cast to BehaviorCue, so every element of Cues that can be
					// selected here must be of that type. setIndex must also be a valid position
					// in Cues.
					currentBehaviorCue = (BehaviorCue)selectedBehavior.Cues[setIndex];

					// Slot 0 is the colour modifier. For every slot, a mode of 0 or below hides
					// the slot entirely. In the slots that end with a mode selector, 1 is shown as
					// a direct value, 2 as an increment and 3 as a range.
					modifier = currentBehaviorCue.Modifiers[0];
					type = modifier.mode;

					// Both categories are created whenever mode is positive, even when that mode
					// adds no value items. A slot whose positive mode has no branch still shows
					// its caption, an empty importer sub-category and, where present, the mode
					// selector.
					if (type > 0)
					{
						PGCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGEColorModifier_Caption"), "", "");
						// The importer sub-category is created as an item of type VPG_Category
						// inside PGCategory. It is cast to VSDPropertyGridItemCategory so that
						// further items can be added to it.
						importerCategory = (VSDPropertyGridItemCategory)PGCategory.AddItem(messages.getMessage("TxtPGEImporterStrings"), "", "", VSDPropertyGridItemType.VPG_Category);
						// Mode 1 shows three integers, one per colour channel, at offsets 0, 4 and
						// 8. They are paired with importerString entries 0, 1 and 2 in the same
						// red, green, blue order.
						if (type == 1)
						{
							// Offsets passed to ReadInteger step by 4 per field, and the Nth field
							// lines up with importerString[N]. For example, the third field (blue)
							// reads offset 8 and its importer string is at index 2.
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEColorModifier_Red"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEColorModifier_Green"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(4);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEColorModifier_Blue"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(8);

							// Each importer caption is the quoted field caption followed by the
							// importer caption text. The second argument gives the item an
							// identifier string, here Importer_Color_Red, whereas the value items
							// above pass an empty string there.
							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEColorModifier_Red")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Color_Red", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEColorModifier_Green")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Color_Green", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[1];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEColorModifier_Blue")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Color_Blue", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[2];
						}

						// Mode 2 has the same layout as mode 1: offsets 0, 4 and 8 and importer
						// indices 0 to 2. Only the captions and identifiers change to the
						// per-channel increment versions.
						if (type == 2)
						{
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEColorModifier_RedIncrement"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEColorModifier_GreenIncrement"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(4);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEColorModifier_BlueIncrement"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(8);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEColorModifier_RedIncrement")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Color_RedIncrement", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEColorModifier_GreenIncrement")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Color_GreenIncrement", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[1];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEColorModifier_BlueIncrement")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Color_BlueIncrement", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[2];
						}

						// Mode 3 reads six integers: the minimums at offsets 0, 4 and 8, then the
						// maximums at 12, 16 and 20. importerString indices 0 to 5 follow the same
						// order, so red minimum is index 0 and blue maximum is index 5.
						if (type == 3)
						{
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEColorModifier_RedMin"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEColorModifier_GreenMin"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(4);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEColorModifier_BlueMin"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(8);

							// The maximums begin right after the three minimums. Green maximum,
							// for example, is the fifth value: offset 4 × 4 = 16 and
							// importerString[4].
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEColorModifier_RedMax"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(12);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEColorModifier_GreenMax"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(16);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEColorModifier_BlueMax"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(20);

							// The importer strings are all added after the six value items. The
							// nested category therefore lists the three minimum strings before the
							// three maximum strings.
							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEColorModifier_RedMin")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Color_RedMin", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEColorModifier_GreenMin")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Color_GreenMin", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[1];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEColorModifier_BlueMin")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Color_BlueMin", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[2];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEColorModifier_RedMax")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Color_RedMax", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[3];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEColorModifier_GreenMax")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Color_GreenMax", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[4];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEColorModifier_BlueMax")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Color_BlueMax", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[5];
						}

						// The mode selector is added after the value items and carries the
						// identifier ActionColor. Its three entries are fixed, so SelectedIndex =
						// type - 1 gives 0 for mode 1, 1 for mode 2 and 2 for mode 3. Only modes 1
						// to 3 have a matching entry.
						PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEModifierMode_Caption"), "ActionColor", "", VSDPropertyGridItemType.VPG_Enum);
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_DirectValue"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Increment"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Range"), "");

						((VSDPropertyGridItemEnum)PGItemType).SelectedIndex = type - 1;
					}

					// Slot 1 is the colour index modifier. Only mode 2 adds a value: one integer
					// increment at offset 0, paired with importerString[0]. In modes 1 and 3 the
					// slot shows just the empty importer sub-category and the selector.
					modifier = currentBehaviorCue.Modifiers[1];
					type = modifier.mode;

					if (type > 0)
					{
						PGCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGEColorIndexModifier_Caption"), "", "");
						importerCategory = (VSDPropertyGridItemCategory)PGCategory.AddItem(messages.getMessage("TxtPGEImporterStrings"), "", "", VSDPropertyGridItemType.VPG_Category);

						if (type == 2)
						{
							// There is a single value here, so both the offset and the importer
							// index are 0.
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEColorIndexModifier_ColorIndexIncrement"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEColorIndexModifier_ColorIndexIncrement")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_ColorIndex_ColorIndexIncrement", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];
						}

						// This is the same three-entry selector as in the colour slot, with the
						// identifier ActionColorIndex. SelectedIndex again equals type - 1.
						PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEModifierMode_Caption"), "ActionColorIndex", "", VSDPropertyGridItemType.VPG_Enum);
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_DirectValue"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Increment"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Range"), "");

						((VSDPropertyGridItemEnum)PGItemType).SelectedIndex = type - 1;
					}

					// Slot 2 is the size modifier, which has value fields in all three modes.
					// Modes 1 and 2 each show one integer at offset 0. Mode 3 shows a minimum at
					// offset 0 and a maximum at offset 4.
					modifier = currentBehaviorCue.Modifiers[2];
					type = modifier.mode;

					if (type > 0)
					{
						PGCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGESizeModifier_Caption"), "", "");
						importerCategory = (VSDPropertyGridItemCategory)PGCategory.AddItem(messages.getMessage("TxtPGEImporterStrings"), "", "", VSDPropertyGridItemType.VPG_Category);

						if (type == 1)
						{
							// In mode 1 the size is a direct percentage, read as an integer at
							// offset 0 and paired with importerString[0].
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGESizeModifier_SizePercentage"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGESizeModifier_SizePercentage")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Size_SizePercentage", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];
						}

						if (type == 2)
						{
							// Mode 2 reuses offset 0 and importerString[0]; only the caption and
							// identifier mark the value as an increment.
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGESizeModifier_SizePercentageIncrement"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGESizeModifier_SizePercentageIncrement")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Size_SizePercentageIncrement", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];
						}
						if (type == 3)
						{
							// This range has a single dimension, so it uses offsets 0 and 4 and
							// importer indices 0 and 1, unlike the six-value colour range.
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGESizeModifier_SizePercentageMin"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGESizeModifier_SizePercentageMax"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(4);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGESizeModifier_SizePercentageMin")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Size_SizePercentageMin", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGESizeModifier_SizePercentageMax")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Size_SizePercentageMax", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[1];
						}

						// The selector for the size slot uses the identifier ActionSize and the
						// same type - 1 mapping.
						PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEModifierMode_Caption"), "ActionSize", "", VSDPropertyGridItemType.VPG_Enum);
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_DirectValue"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Increment"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Range"), "");

						((VSDPropertyGridItemEnum)PGItemType).SelectedIndex = type - 1;
					}

					// Slot 3 is the gravity modifier. It follows the size slot's layout: one
					// integer at offset 0 for modes 1 and 2, and a minimum at 0 with a maximum at
					// 4 for mode 3. Captions and identifiers use the gravity-factor names.
					modifier = currentBehaviorCue.Modifiers[3];
					type = modifier.mode;

					if (type > 0)
					{
						PGCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGEGravityModifier_Caption"), "", "");
						importerCategory = (VSDPropertyGridItemCategory)PGCategory.AddItem(messages.getMessage("TxtPGEImporterStrings"), "", "", VSDPropertyGridItemType.VPG_Category);

						if (type == 1)
						{
							// In mode 1 the gravity factor is a direct integer at offset 0, paired
							// with importerString[0].
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEGravityModifier_GravityFactor"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEGravityModifier_GravityFactor")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Gravity_GravityFactor", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];
						}

						if (type == 2)
						{
							// Mode 2 reads the same offset 0 and importerString[0] as mode 1,
							// captioned as an increment.
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEGravityModifier_GravityFactorIncrement"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEGravityModifier_GravityFactorIncrement")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Gravity_GravityFactorIncrement", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];
						}
						if (type == 3)
						{
							// Mode 3 reads the minimum at offset 0 and the maximum at offset 4,
							// with importer strings 0 and 1 in the same order.
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEGravityModifier_GravityFactorMin"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEGravityModifier_GravityFactorMax"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(4);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEGravityModifier_GravityFactorMin")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Gravity_GravityFactorMin", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEGravityModifier_GravityFactorMax")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Gravity_GravityFactorMax", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[1];
						}

						// The selector for the gravity slot uses the identifier ActionGravity. It
						// is built the same way as the selectors above.
						PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEModifierMode_Caption"), "ActionGravity", "", VSDPropertyGridItemType.VPG_Enum);
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_DirectValue"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Increment"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Range"), "");
						((VSDPropertyGridItemEnum)PGItemType).SelectedIndex = type - 1;
					}

					// Slot 4 is the spray modifier. Only mode 1 adds a value, and it is a choice
					// list of library spray names rather than a number. It has no importer
					// strings, so its importer sub-category stays empty in every mode.
					modifier = currentBehaviorCue.Modifiers[4];
					type = modifier.mode;

					if (type > 0)
					{
						PGCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGESprayModifier_Caption"), "", "");
						importerCategory = (VSDPropertyGridItemCategory)PGCategory.AddItem(messages.getMessage("TxtPGEImporterStrings"), "", "", VSDPropertyGridItemType.VPG_Category);						

						if (type == 1)
						{
							// The list's entries are the library's spray names in library order.
							// The stored name from ReadString(0) picks the entry with the same
							// text. Unlike the particle lists below, there is no "(none)" entry,
							// so an empty library gives an empty list.
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGESprayModifier_SprayName"), "", "", VSDPropertyGridItemType.VPG_Enum);

							// The loop runs from index 0 to SprayCount - 1, the range used for
							// get_Spray both here and in the particle block.
							for (i = 0; i < library.SprayCount; i++)
							{
								((VSDPropertyGridItemEnum)PGItemType).Add(library.get_Spray(i).Name, "");
							}

							((VSDPropertyGridItemEnum)PGItemType).SetSelectedIndexByString(modifier.ReadString(0));
						}

						// The spray slot keeps the standard three-entry selector, with the
						// identifier ActionSpray.
						PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEModifierMode_Caption"), "ActionSpray", "", VSDPropertyGridItemType.VPG_Enum);
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_DirectValue"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Increment"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Range"), "");

						((VSDPropertyGridItemEnum)PGItemType).SelectedIndex = type - 1;
					}

					// Slot 5 is the movement modifier. It is the only slot read with ReadFloat,
					// and its values are shown as float items. Mode 1 adds no value items, mode 2
					// shows X, Y and Z, and mode 3 shows three increments followed by three
					// ranges.
					modifier = currentBehaviorCue.Modifiers[5];
					type = modifier.mode;

					if (type > 0)
					{
						PGCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGEMovementModifier_Caption"), "", "");
						importerCategory = (VSDPropertyGridItemCategory)PGCategory.AddItem(messages.getMessage("TxtPGEImporterStrings"), "", "", VSDPropertyGridItemType.VPG_Category);						

						if (type == 2)
						{
							// Mode 2 reads X, Y and Z at offsets 0, 4 and 8 and pairs them with
							// importerString entries 0, 1 and 2.
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEMovementModifier_XMovement"), "", "", VSDPropertyGridItemType.VPG_Float);
							((VSDPropertyGridItemFloat)PGItemType).Value = modifier.ReadFloat(0);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEMovementModifier_YMovement"), "", "", VSDPropertyGridItemType.VPG_Float);
							((VSDPropertyGridItemFloat)PGItemType).Value = modifier.ReadFloat(4);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEMovementModifier_ZMovement"), "", "", VSDPropertyGridItemType.VPG_Float);
							((VSDPropertyGridItemFloat)PGItemType).Value = modifier.ReadFloat(8);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEMovementModifier_XMovement")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Movement_XMovement", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEMovementModifier_YMovement")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Movement_YMovement", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[1];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEMovementModifier_ZMovement")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Movement_ZMovement", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[2];
						}

						if (type == 3)
						{
							// Mode 3 reads the increments for X, Y and Z at offsets 0, 4 and 8,
							// then the ranges for X, Y and Z at 12, 16 and 20. For example, the Y
							// range is the fifth value, at offset 16 with importerString[4].
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEMovementModifier_XIncrement"), "", "", VSDPropertyGridItemType.VPG_Float);
							((VSDPropertyGridItemFloat)PGItemType).Value = modifier.ReadFloat(0);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEMovementModifier_YIncrement"), "", "", VSDPropertyGridItemType.VPG_Float);
							((VSDPropertyGridItemFloat)PGItemType).Value = modifier.ReadFloat(4);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEMovementModifier_ZIncrement"), "", "", VSDPropertyGridItemType.VPG_Float);
							((VSDPropertyGridItemFloat)PGItemType).Value = modifier.ReadFloat(8);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEMovementModifier_XRange"), "", "", VSDPropertyGridItemType.VPG_Float);
							((VSDPropertyGridItemFloat)PGItemType).Value = modifier.ReadFloat(12);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEMovementModifier_YRange"), "", "", VSDPropertyGridItemType.VPG_Float);
							((VSDPropertyGridItemFloat)PGItemType).Value = modifier.ReadFloat(16);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEMovementModifier_ZRange"), "", "", VSDPropertyGridItemType.VPG_Float);
							((VSDPropertyGridItemFloat)PGItemType).Value = modifier.ReadFloat(20);

							// As in the colour range, every importer string is added after the six
							// values, in increment-then-range order.
							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEMovementModifier_XIncrement")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Movement_XIncrement", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEMovementModifier_YIncrement")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Movement_YIncrement", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[1];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEMovementModifier_ZIncrement")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Movement_ZIncrement", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[2];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEMovementModifier_XRange")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Movement_XRange", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[3];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEMovementModifier_YRange")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Movement_YRange", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[4];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEMovementModifier_ZRange")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Movement_ZRange", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[5];
						}

						// The movement slot's selector uses the identifier ActionMovement.
						PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEModifierMode_Caption"), "ActionMovement", "", VSDPropertyGridItemType.VPG_Enum);
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_DirectValue"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Increment"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Range"), "");

						((VSDPropertyGridItemEnum)PGItemType).SelectedIndex = type - 1;
					}

					// Slot 6 is the cue-time modifier. Only mode 2 adds a value: an integer
					// duration-percentage increment at offset 0, paired with importerString[0].
					modifier = currentBehaviorCue.Modifiers[6];
					type = modifier.mode;

					if (type > 0)
					{
						PGCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGECueTimeModifier_Caption"), "", "");
						importerCategory = (VSDPropertyGridItemCategory)PGCategory.AddItem(messages.getMessage("TxtPGEImporterStrings"), "", "", VSDPropertyGridItemType.VPG_Category);

						if (type == 2)
						{
							// Modes 1 and 3 of this slot fall through to the selector with no
							// value items.
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGECueTimeModifier_DurationPercentageIncrement"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGECueTimeModifier_DurationPercentageIncrement")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_CueTime_DurationPercentageIncrement", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];
						}

						PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEModifierMode_Caption"), "ActionCueTime", "", VSDPropertyGridItemType.VPG_Enum);
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_DirectValue"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Increment"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Range"), "");

						((VSDPropertyGridItemEnum)PGItemType).SelectedIndex = type - 1;
					}

					// Slot 7 is the vector-base modifier. Only mode 2 adds values: pan rotation at
					// offset 0 and tilt rotation at offset 4, paired with importer strings 0 and
					// 1.
					modifier = currentBehaviorCue.Modifiers[7];
					type = modifier.mode;

					if (type > 0)
					{
						PGCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGEVectorBaseModifier_Caption"), "", "");
						importerCategory = (VSDPropertyGridItemCategory)PGCategory.AddItem(messages.getMessage("TxtPGEImporterStrings"), "", "", VSDPropertyGridItemType.VPG_Category);

						if (type == 2)
						{
							// Both rotations are shown as integer items, read with ReadInteger.
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEVectorBaseModifier_PanRotation"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEVectorBaseModifier_TiltRotation"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(4);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEVectorBaseModifier_PanRotation")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_VectorBase_PanRotation", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEVectorBaseModifier_TiltRotation")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_VectorBase_TiltRotation", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[1];
						}

						// The vector-base selector uses the identifier ActionVectorBase and is the
						// last slot with a mode selector.
						PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEModifierMode_Caption"), "ActionVectorBase", "", VSDPropertyGridItemType.VPG_Enum);
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_DirectValue"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Increment"), "");
						((VSDPropertyGridItemEnum)PGItemType).Add(messages.getMessage("TxtPGEModifierMode_Range"), "");

						((VSDPropertyGridItemEnum)PGItemType).SelectedIndex = type - 1;
					}

					// Slots 8 to 11 differ from the earlier slots: they add no mode selector, and
					// only mode 1 adds value items. Any other positive mode leaves just the
					// caption and an empty importer sub-category.
					modifier = currentBehaviorCue.Modifiers[8];
					type = modifier.mode;

					if (type > 0)
					{
						PGCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGEAdvancedMovementModifier_Caption"), "", "");
						importerCategory = (VSDPropertyGridItemCategory)PGCategory.AddItem(messages.getMessage("TxtPGEImporterStrings"), "", "", VSDPropertyGridItemType.VPG_Category);

						if (type == 1)
						{
							// In mode 1, slot 8 shows drag at offset 0 and fade at offset 4,
							// paired with importer strings 0 and 1.
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEAdvancedMovementModifier_Drag"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEAdvancedMovementModifier_Fade"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(4);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEAdvancedMovementModifier_Drag")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_AdvancedMovement_Drag", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEAdvancedMovementModifier_Fade")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_AdvancedMovement_Fade", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[1];
						}
					}

					// Slot 9 is the smoke modifier. In mode 1 it shows one integer at offset 0,
					// paired with importerString[0].
					modifier = currentBehaviorCue.Modifiers[9];
					type = modifier.mode;

					if (type > 0)
					{
						PGCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGESmokeModifier_Caption"), "", "");
						importerCategory = (VSDPropertyGridItemCategory)PGCategory.AddItem(messages.getMessage("TxtPGEImporterStrings"), "", "", VSDPropertyGridItemType.VPG_Category);

						if (type == 1)
						{
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGESmokeModifier_Smoke"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGESmokeModifier_Smoke")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Smoke_Smoke", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];
						}
					}

					// Slot 10 follows the same single-value shape. Its importer identifier is
					// Importer_CoreLight_LightFactor, while the caption comes from the CoreLight
					// message.
					modifier = currentBehaviorCue.Modifiers[10];
					type = modifier.mode;

					if (type > 0)
					{
						PGCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGECoreLightModifier_Caption"), "", "");
						importerCategory = (VSDPropertyGridItemCategory)PGCategory.AddItem(messages.getMessage("TxtPGEImporterStrings"), "", "", VSDPropertyGridItemType.VPG_Category);

						if (type == 1)
						{
							// The single integer is read at offset 0 and shown under the
							// core-light caption.
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGECoreLightModifier_CoreLight"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGECoreLightModifier_CoreLight")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_CoreLight_LightFactor", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];
						}
					}

					// Slot 11, the glow modifier, has the same single-value shape. Its importer
					// identifier is Importer_Glow_GlowFactor.
					modifier = currentBehaviorCue.Modifiers[11];
					type = modifier.mode;

					if (type > 0)
					{
						PGCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGEGlowModifier_Caption"), "", "");
						importerCategory = (VSDPropertyGridItemCategory)PGCategory.AddItem(messages.getMessage("TxtPGEImporterStrings"), "", "", VSDPropertyGridItemType.VPG_Category);

						if (type == 1)
						{
							PGItemType = PGCategory.AddItem(messages.getMessage("TxtPGEGlowModifier_Glow"), "", "", VSDPropertyGridItemType.VPG_Integer);
							((VSDPropertyGridItemInteger)PGItemType).Value = modifier.ReadInteger(0);

							PGItemType = importerCategory.AddItem("'"+messages.getMessage("TxtPGEGlowModifier_Glow")+"' "+messages.getMessage("TxtPGEImporterStringCaption"), "Importer_Glow_GlowFactor", "", VSDPropertyGridItemType.VPG_String);
							((VSDPropertyGridItemString)PGItemType).Value = modifier.importerString[0];
						}
					}
				}

				// The behavior content is refreshed here and again by the final refresh. If a
				// later selection block also runs, it clears this content and replaces it before
				// that second refresh.
				properties_vsdPropertyGrid.RefreshCategories();
			}

			// Only the first entry of selectedVertex is shown.
			if (selectedPolygonContainer != null)
			{
				// Clearing drops any behavior content added above, so the vertex coordinates are
				// what remain unless a later block clears the grid again.
				properties_vsdPropertyGrid.ClearCategories();

				VSDPropertyGridItemCategory vertexCategory;
				VSDPropertyGridItem vertexItemType;

				// Each coordinate calls GetVertex again with the index in selectedVertex[0].
				// selectedVertex must therefore hold at least one entry whenever a polygon
				// container is selected.
				vertexCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGEPolygonContainerForm_VertexCoordinates"), "", "");

				vertexItemType = vertexCategory.AddItem(messages.getMessage("TxtPGEPolygonContainerForm_XCoordinate"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)vertexItemType).Value = selectedPolygonContainer.GetVertex(selectedVertex[0]).X;

				// The Y coordinate is read the same way as X, from the same vertex index.
				vertexItemType = vertexCategory.AddItem(messages.getMessage("TxtPGEPolygonContainerForm_YCoordinate"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)vertexItemType).Value = selectedPolygonContainer.GetVertex(selectedVertex[0]).Y;

				// This block adds no refresh of its own; the RefreshCategories call at the end of
				// the method displays it.
				vertexItemType = vertexCategory.AddItem(messages.getMessage("TxtPGEPolygonContainerForm_ZCoordinate"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)vertexItemType).Value = selectedPolygonContainer.GetVertex(selectedVertex[0]).Z;
			}

			if (selectedParticle != null)
			{
				// Clearing makes the particle settings replace any behavior or vertex content
				// built earlier in the same call.
				properties_vsdPropertyGrid.ClearCategories();

				VSDPropertyGridItemCategory particleCategory;
				VSDPropertyGridItem particleItemType;
				// i and match are shared by all three lookups below, which is why match is reset
				// to -1 before each one.
				int i, match;

				// All four particle items go into a single settings category.
				particleCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGEParticleForm_Settings"), "", "");

				// match stays -1 when no library spray has the particle's spray name, including
				// when the library has no sprays at all.
				match = -1;
				for (i = 0; i < library.SprayCount; i++)
				{
					// Names are compared with string equality, and the loop stops at the first
					// hit. If the library holds duplicate names, the first one in library order is
					// selected.
					if (library.get_Spray(i).Name == selectedParticle.SprayName)
					{
						match = i;
						break;
					}
				}
				// "(none)" is always entry 0 of the enum, so library entry i appears at index i +
				// 1. SelectedIndex = match + 1 therefore maps a missing name to "(none)" and, for
				// example, a match at index 2 to entry 3.
				particleItemType = particleCategory.AddItem(messages.getMessage("TxtPGEParticleForm_SprayName"), "", "", VSDPropertyGridItemType.VPG_Enum);
				((VSDPropertyGridItemEnum)particleItemType).Add("(none)", "");
				// Library names are added after "(none)", in the same order the lookup loop
				// walked. This is what keeps match + 1 pointing at the right entry.
				for (i = 0; i < library.SprayCount; i++)
					((VSDPropertyGridItemEnum)particleItemType).Add(library.get_Spray(i).Name, "");

				((VSDPropertyGridItemEnum)particleItemType).SelectedIndex = match + 1;

				// This lookup runs against appearance containers. If AppearanceContainerName
				// equals the name at index 0, the list selects entry 1, right after "(none)".
				match = -1;
				for (i = 0; i < library.AppearanceContainerCount; i++)
				{
					if (library.get_AppearanceContainer(i).Name == selectedParticle.AppearanceContainerName)
					{
						match = i;
						break;
					}
				}
				// The appearance list is built the same way as the spray list: "(none)" first,
				// then every container name.
				particleItemType = particleCategory.AddItem(messages.getMessage("TxtPGEParticleForm_AppearanceName"), "", "", VSDPropertyGridItemType.VPG_Enum);
				((VSDPropertyGridItemEnum)particleItemType).Add("(none)", "");
				for (i = 0; i < library.AppearanceContainerCount; i++)
					((VSDPropertyGridItemEnum)particleItemType).Add(library.get_AppearanceContainer(i).Name, "");

				((VSDPropertyGridItemEnum)particleItemType).SelectedIndex = match + 1;

				// The mesh choice uses polygon containers in the same way. A PolygonContainerName
				// with no matching library name selects "(none)".
				match = -1;
				for (i = 0; i < library.PolygonContainerCount; i++)
				{
					if (library.get_PolygonContainer(i).Name == selectedParticle.PolygonContainerName)
					{
						match = i;
						break;
					}
				}
				particleItemType = particleCategory.AddItem(messages.getMessage("TxtPGEParticleForm_MeshName"), "", "", VSDPropertyGridItemType.VPG_Enum);
				((VSDPropertyGridItemEnum)particleItemType).Add("(none)", "");
				for (i = 0; i < library.PolygonContainerCount; i++)
					((VSDPropertyGridItemEnum)particleItemType).Add(library.get_PolygonContainer(i).Name, "");

				((VSDPropertyGridItemEnum)particleItemType).SelectedIndex = match + 1;

				// The resize factor is a plain float item with no lookup, read from
				// PolygonContainerResizeFactor.
				particleItemType = particleCategory.AddItem(messages.getMessage("TxtPGEParticleForm_MeshResizeFactor"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)particleItemType).Value = selectedParticle.PolygonContainerResizeFactor;
			}

			// Appearance Form
			if (selectedAppearanceContainer != null)
			{
				VSDPropertyGridItemCategory appearanceCategory;
				VSDPropertyGridItem appearanceItemType;
				ParticleAppearance appearance;
				Bitmap b;
				string s;
				int i, count;

				properties_vsdPropertyGrid.ClearCategories();

				// selectedSetIndex records which appearance is displayed. Only this block and the
				// spray block update it, so after a behavior, vertex or particle display it keeps
				// its earlier value.
				selectedSetIndex = setIndex;
				// setIndex must be a valid appearance position for GetAppearance, because the
				// appearance it returns supplies both the selected bitmap and the size.
				appearance = selectedAppearanceContainer.GetAppearance(setIndex);

				appearanceCategory = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGEAppearanceForm_Settings"), "", "");
				// One bitmap-array item lists every particle bitmap and marks the one the
				// appearance uses.
				appearanceItemType = appearanceCategory.AddItem(messages.getMessage("TxtPGEAppearanceForm_Bitmap"), "", "", VSDPropertyGridItemType.VPG_BitmapArray);

				// RecomputeBitmaps is called before particleBitmaps is read, so the count and the
				// loop use whatever list that call leaves behind.
				RecomputeBitmaps();
				count = particleBitmaps.Count;
				// Bitmaps are added in list order, so the zero-based BitmapID assigned after the
				// loop refers to the same position in particleBitmaps.
				for (i = 0; i < count; i++)
				{
					// Each bitmap is added with the one-based label (i + 1), so bitmap 0 is shown
					// as "1" while SelectedBitmapIndex stays zero-based.
					b = (Bitmap)particleBitmaps[i];

					// Bitmap i is treated as a tile in a grid TilingU columns wide: its column is
					// i % TilingU and its row is i / TilingU. With TilingU = 4, bitmap 6 is column
					// 2, row 1. TilingU must be nonzero whenever there is at least one bitmap,
					// because integer modulo by zero throws.
					s = "Tile Size=" + b.Width + "x" + b.Height + ", Resizing Factor=" + library.get_TileSize(i % library.TilingU, i / library.TilingU);

					((VSDPropertyGridItemBitmapArray)appearanceItemType).AddBitmap(b, s, (i + 1).ToString());
				}
				((VSDPropertyGridItemBitmapArray)appearanceItemType).SelectedBitmapIndex = appearance.BitmapID;

				// The appearance's size is shown as a float percentage from SizePercentual.
				appearanceItemType = appearanceCategory.AddItem(messages.getMessage("TxtPGEAppearanceForm_SizeInPercentual"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)appearanceItemType).Value = appearance.SizePercentual;
			}

			// Spray Form
			if (selectedSpray != null)
			{
				Bitmap b;
				string s;
				int i, count;

				// Clearing makes the spray node's settings replace all earlier content, since this
				// is the last selection block checked.
				properties_vsdPropertyGrid.ClearCategories();

				// The spray block records selectedSetIndex just as the appearance block does.
				selectedSetIndex = setIndex;

				// Every item below reads from this node, so setIndex must be a valid position in
				// NodeList.Nodes.
				SprayDataNode sprayNode = selectedSpray.NodeList.Nodes[setIndex];

				VSDPropertyGridItemCategory categorySetAppearance;
				VSDPropertyGridItem itemTypeSetAppearance;

				categorySetAppearance = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGESprayForm_Appearance"), "", "");
				itemTypeSetAppearance = categorySetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_Bitmap"), "", "", VSDPropertyGridItemType.VPG_BitmapArray);

				// The bitmap list is rebuilt exactly as in the appearance block. The selected
				// entry comes from sprayNode.BitmapID instead.
				RecomputeBitmaps();
				count = particleBitmaps.Count;
				for (i = 0; i < count; i++)
				{
					b = (Bitmap)particleBitmaps[i];
					// The same tile mapping applies here: column i % TilingU and row i / TilingU,
					// so TilingU must be nonzero when bitmaps exist.
					s = "Tile Size=" + b.Width + "x" + b.Height + ", Resizing Factor=" + library.get_TileSize(i % library.TilingU, i / library.TilingU);
					((VSDPropertyGridItemBitmapArray)itemTypeSetAppearance).AddBitmap(b, s, (i + 1).ToString());
				}
				((VSDPropertyGridItemBitmapArray)itemTypeSetAppearance).SelectedBitmapIndex = sprayNode.BitmapID;

				// The colour index is a single integer from the node, with no minimum or maximum.
				itemTypeSetAppearance = categorySetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_ColorIndex"), "", "", VSDPropertyGridItemType.VPG_Integer);
				((VSDPropertyGridItemInteger)itemTypeSetAppearance).Value = sprayNode.ColorIndex;

				// Each colour amplification is a nested category with Minimum and Maximum integer
				// items. They are read from AlphaRed, AlphaGreen and AlphaBlue.
				itemTypeSetAppearance = categorySetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_ColorAmplificationRed"), "", "", VSDPropertyGridItemType.VPG_Category);
				// itemTypeSetAppearanceMin is declared here and reused for every minimum and
				// maximum item of the spray block, including those under Behavior later on.
				VSDPropertyGridItem itemTypeSetAppearanceMin = itemTypeSetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_Minimum"), "", "", VSDPropertyGridItemType.VPG_Integer);
				((VSDPropertyGridItemInteger)itemTypeSetAppearanceMin).Value = sprayNode.AlphaRed.Min;
				itemTypeSetAppearanceMin = itemTypeSetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_Maximum"), "", "", VSDPropertyGridItemType.VPG_Integer);
				((VSDPropertyGridItemInteger)itemTypeSetAppearanceMin).Value = sprayNode.AlphaRed.Max;

				// The green amplification follows the same min/max pattern, read from AlphaGreen.
				itemTypeSetAppearance = categorySetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_ColorAmplificationGreen"), "", "", VSDPropertyGridItemType.VPG_Category);
				itemTypeSetAppearanceMin = itemTypeSetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_Minimum"), "", "", VSDPropertyGridItemType.VPG_Integer);
				((VSDPropertyGridItemInteger)itemTypeSetAppearanceMin).Value = sprayNode.AlphaGreen.Min;
				itemTypeSetAppearanceMin = itemTypeSetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_Maximum"), "", "", VSDPropertyGridItemType.VPG_Integer);
				((VSDPropertyGridItemInteger)itemTypeSetAppearanceMin).Value = sprayNode.AlphaGreen.Max;

				// The blue amplification also follows the min/max pattern, read from AlphaBlue.
				itemTypeSetAppearance = categorySetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_ColorAmplificationBlue"), "", "", VSDPropertyGridItemType.VPG_Category);
				itemTypeSetAppearanceMin = itemTypeSetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_Minimum"), "", "", VSDPropertyGridItemType.VPG_Integer);
				((VSDPropertyGridItemInteger)itemTypeSetAppearanceMin).Value = sprayNode.AlphaBlue.Min;
				itemTypeSetAppearanceMin = itemTypeSetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_Maximum"), "", "", VSDPropertyGridItemType.VPG_Integer);
				((VSDPropertyGridItemInteger)itemTypeSetAppearanceMin).Value = sprayNode.AlphaBlue.Max;

				// The size range uses float items, unlike the integer colour amplifications.
				itemTypeSetAppearance = categorySetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_Size"), "", "", VSDPropertyGridItemType.VPG_Category);
				itemTypeSetAppearanceMin = itemTypeSetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_Minimum"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetAppearanceMin).Value = sprayNode.Size.Min;
				itemTypeSetAppearanceMin = itemTypeSetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_Maximum"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetAppearanceMin).Value = sprayNode.Size.Max;

				// The rotation speed range reads DeltaAngle.Min and DeltaAngle.Max as floats.
				itemTypeSetAppearance = categorySetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_RotationSpeed"), "", "", VSDPropertyGridItemType.VPG_Category);
				itemTypeSetAppearanceMin = itemTypeSetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_Minimum"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetAppearanceMin).Value = sprayNode.DeltaAngle.Min;
				itemTypeSetAppearanceMin = itemTypeSetAppearance.AddItem(messages.getMessage("TxtPGESprayForm_Maximum"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetAppearanceMin).Value = sprayNode.DeltaAngle.Max;

				VSDPropertyGridItemCategory categorySetMovement;
				VSDPropertyGridItem itemTypeSetMovement;

				categorySetMovement = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGESprayForm_Movement"), "", "");
				// The direction is shown as three separate floats, followed by the final distance.
				itemTypeSetMovement = categorySetMovement.AddItem(messages.getMessage("TxtPGESprayForm_DirectionX"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetMovement).Value = sprayNode.DirectionX;
				itemTypeSetMovement = categorySetMovement.AddItem(messages.getMessage("TxtPGESprayForm_DirectionY"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetMovement).Value = sprayNode.DirectionY;
				itemTypeSetMovement = categorySetMovement.AddItem(messages.getMessage("TxtPGESprayForm_DirectionZ"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetMovement).Value = sprayNode.DirectionZ;
				itemTypeSetMovement = categorySetMovement.AddItem(messages.getMessage("TxtPGESprayForm_FinalDistance"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetMovement).Value = sprayNode.FinalDistance;
				// The movement type list has two fixed entries: Linear at index 0 and Inertial at
				// index 1.
				itemTypeSetMovement = categorySetMovement.AddItem(messages.getMessage("TxtPGESprayForm_MovementType"), "", "", VSDPropertyGridItemType.VPG_Enum);
				((VSDPropertyGridItemEnum)itemTypeSetMovement).Add(messages.getMessage("TxtPGESprayForm_Linear"), "");
				((VSDPropertyGridItemEnum)itemTypeSetMovement).Add(messages.getMessage("TxtPGESprayForm_Inertial"), "");
				// Only a stored 0 shows Linear. Any other value, for example 2, shows Inertial.
				if (sprayNode.MovementType == 0)
					((VSDPropertyGridItemEnum)itemTypeSetMovement).SelectedIndex = 0;
				else
					((VSDPropertyGridItemEnum)itemTypeSetMovement).SelectedIndex = 1;

				VSDPropertyGridItemCategory categorySetStartDistance;
				VSDPropertyGridItem itemTypeSetStartDistance;

				categorySetStartDistance = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGESprayForm_StartDistance"), "", "");
				// The start distance type list has two fixed entries, with bounding box at index 0
				// and oscillatory at index 1.
				itemTypeSetStartDistance = categorySetStartDistance.AddItem(messages.getMessage("TxtPGESprayForm_StartDistanceType"), "", "", VSDPropertyGridItemType.VPG_Enum);
				((VSDPropertyGridItemEnum)itemTypeSetStartDistance).Add(messages.getMessage("TxtPGESprayForm_BoundingBox"), "");
				((VSDPropertyGridItemEnum)itemTypeSetStartDistance).Add(messages.getMessage("TxtPGESprayForm_Oscillatory"), "");
				// The same rule applies as for movement type: 0 selects bounding box and any other
				// value selects oscillatory.
				if (sprayNode.StartDistanceType == 0)
					((VSDPropertyGridItemEnum)itemTypeSetStartDistance).SelectedIndex = 0;
				else
					((VSDPropertyGridItemEnum)itemTypeSetStartDistance).SelectedIndex = 1;

				// Items are ordered minimum X, Y, Z, then maximum X, Y, Z. Because the node stores
				// one range per axis, each axis's Min and Max appear three items apart.
				itemTypeSetStartDistance = categorySetStartDistance.AddItem(messages.getMessage("TxtPGESprayForm_MinX"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetStartDistance).Value = sprayNode.StartDistanceX.Min;
				itemTypeSetStartDistance = categorySetStartDistance.AddItem(messages.getMessage("TxtPGESprayForm_MinY"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetStartDistance).Value = sprayNode.StartDistanceY.Min;
				itemTypeSetStartDistance = categorySetStartDistance.AddItem(messages.getMessage("TxtPGESprayForm_MinZ"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetStartDistance).Value = sprayNode.StartDistanceZ.Min;
				itemTypeSetStartDistance = categorySetStartDistance.AddItem(messages.getMessage("TxtPGESprayForm_MaxX"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetStartDistance).Value = sprayNode.StartDistanceX.Max;
				itemTypeSetStartDistance = categorySetStartDistance.AddItem(messages.getMessage("TxtPGESprayForm_MaxY"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetStartDistance).Value = sprayNode.StartDistanceY.Max;
				itemTypeSetStartDistance = categorySetStartDistance.AddItem(messages.getMessage("TxtPGESprayForm_MaxZ"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetStartDistance).Value = sprayNode.StartDistanceZ.Max;

				VSDPropertyGridItemCategory categorySetBehavior;
				VSDPropertyGridItem itemTypeSetBehavior;

				// The Behavior category holds three min/max sub-categories and three
				// custom-setting items.
				categorySetBehavior = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGESprayForm_Behavior"), "", "");
				// The amplitude range uses float items. Quantity and duration below use integer
				// items.
				itemTypeSetBehavior = categorySetBehavior.AddItem(messages.getMessage("TxtPGESprayForm_Amplitude"), "", "", VSDPropertyGridItemType.VPG_Category);
				itemTypeSetAppearanceMin = itemTypeSetBehavior.AddItem(messages.getMessage("TxtPGESprayForm_Minimum"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetAppearanceMin).Value = sprayNode.Amplitude.Min;
				itemTypeSetAppearanceMin = itemTypeSetBehavior.AddItem(messages.getMessage("TxtPGESprayForm_Maximum"), "", "", VSDPropertyGridItemType.VPG_Float);
				((VSDPropertyGridItemFloat)itemTypeSetAppearanceMin).Value = sprayNode.Amplitude.Max;

				// The quantity range reads Quantity.Min and Quantity.Max as integers.
				itemTypeSetBehavior = categorySetBehavior.AddItem(messages.getMessage("TxtPGESprayForm_Quantity"), "", "", VSDPropertyGridItemType.VPG_Category);
				itemTypeSetAppearanceMin = itemTypeSetBehavior.AddItem(messages.getMessage("TxtPGESprayForm_Minimum"), "", "", VSDPropertyGridItemType.VPG_Integer);
				((VSDPropertyGridItemInteger)itemTypeSetAppearanceMin).Value = sprayNode.Quantity.Min;
				itemTypeSetAppearanceMin = itemTypeSetBehavior.AddItem(messages.getMessage("TxtPGESprayForm_Maximum"), "", "", VSDPropertyGridItemType.VPG_Integer);
				((VSDPropertyGridItemInteger)itemTypeSetAppearanceMin).Value = sprayNode.Quantity.Max;

				// The duration range reads Duration.Min and Duration.Max as integers.
				itemTypeSetBehavior = categorySetBehavior.AddItem(messages.getMessage("TxtPGESprayForm_Duration"), "", "", VSDPropertyGridItemType.VPG_Category);
				itemTypeSetAppearanceMin = itemTypeSetBehavior.AddItem(messages.getMessage("TxtPGESprayForm_Minimum"), "", "", VSDPropertyGridItemType.VPG_Integer);
				((VSDPropertyGridItemInteger)itemTypeSetAppearanceMin).Value = sprayNode.Duration.Min;
				itemTypeSetAppearanceMin = itemTypeSetBehavior.AddItem(messages.getMessage("TxtPGESprayForm_Maximum"), "", "", VSDPropertyGridItemType.VPG_Integer);
				((VSDPropertyGridItemInteger)itemTypeSetAppearanceMin).Value = sprayNode.Duration.Max;

				// Flags stored as integers are shown as true only when they equal exactly 1;
				// values of 0, 2 or -1 all show false.
				itemTypeSetBehavior = categorySetBehavior.AddItem(messages.getMessage("TxtPGESprayForm_CustomSize"), "", "", VSDPropertyGridItemType.VPG_Boolean);
				((VSDPropertyGridItemBoolean)itemTypeSetBehavior).Value = sprayNode.CustomSize == 1;
				itemTypeSetBehavior = categorySetBehavior.AddItem(messages.getMessage("TxtPGESprayForm_CustomAmplitude"), "", "", VSDPropertyGridItemType.VPG_Boolean);
				((VSDPropertyGridItemBoolean)itemTypeSetBehavior).Value = sprayNode.CustomAmplitude == 1;
				// The percentage is shown as an integer item whatever the CustomAmplitude flag
				// holds.
				itemTypeSetBehavior = categorySetBehavior.AddItem(messages.getMessage("TxtPGESprayForm_CustomAmplitudePercentage"), "", "", VSDPropertyGridItemType.VPG_Integer);
				((VSDPropertyGridItemInteger)itemTypeSetBehavior).Value = sprayNode.CustomAmplitudePercentual;

				VSDPropertyGridItemCategory categorySetMisc;
				VSDPropertyGridItem itemTypeSetMisc;

				// The Misc category holds two integer flags shown as booleans.
				categorySetMisc = properties_vsdPropertyGrid.AddCategory(messages.getMessage("TxtPGESprayForm_Misc"), "", "");
				itemTypeSetMisc = categorySetMisc.AddItem(messages.getMessage("TxtPGESprayForm_Glittering"), "", "", VSDPropertyGridItemType.VPG_Boolean);
				((VSDPropertyGridItemBoolean)itemTypeSetMisc).Value = sprayNode.Glittering == 1;
				// The flag captioned LinkedToHead reads HaveFather and uses the same exactly-1
				// rule as Glittering.
				itemTypeSetMisc = categorySetMisc.AddItem(messages.getMessage("TxtPGESprayForm_LinkedToHead"), "", "", VSDPropertyGridItemType.VPG_Boolean);
				((VSDPropertyGridItemBoolean)itemTypeSetMisc).Value = sprayNode.HaveFather == 1;
			}

			// This refresh displays whatever the last block that ran left in the grid. If no
			// selection field is set and setIndex is not -1, nothing is cleared, so the previous
			// content stays and is only refreshed.
			properties_vsdPropertyGrid.RefreshCategories();
		}
	}
}
