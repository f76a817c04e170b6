/*
 * Handles the particle editor's form events: editing behavior cues on the timeline, switching
 * modifier slots on and off for the selected cue, importing and exporting library items, and
 * polling a hardware key. The timeline's Tag on each cue points at its BehaviorCue in
 * selectedBehavior.Cues, and handlers move changes both ways across that link, then call
 * ShowBehaviorCues or SetPropertyGridContent to redraw. Cue placement is a two-step action: the
 * add-cue menu item switches the timeline cursor to Vertical, and the next mouse-down on the
 * timeline creates the cue at the clicked frame. The timer and the load handler share the sentinel
 * object and keep the timer off while a check is running.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using System.Xml.Serialization;
using VSDComponents;

namespace ParticleGenerator
{
	public partial class MainForm : System.Windows.Forms.Form
	{
		private void deleteAction_menuItem_Click(object sender, System.EventArgs e)
		{
		}

		private void modifyAction_menuItem_Click(object sender, System.EventArgs e)
		{
		}

		private void addNewAction_menuItem_Click(object sender, System.EventArgs e)
		{
		}

		private void colorIndex_listView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void movement_listView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void particleSize_listView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void gravity_listView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void tail_listView_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
		}

		private void colorIndex_listView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}


		private void parameters_listView_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{

		}

		private void parameters_listView_BeforeLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
		{
			// Remembers which item is being edited before the edit starts.
			selectedParameter=e.Item;
		}

		private void addParameter_ultraButton_Click(object sender, System.EventArgs e)
		{

		}

		private void deleteParameters_ultraButton_Click(object sender, System.EventArgs e)
		{
		}

		private void colorIndexLoop_ultraCheckEditor_CheckedChanged(object sender, System.EventArgs e)
		{

		}

 		private void movementLoop_ultraCheckEditor_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void particleSizeLoop_ultraCheckEditor_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void gravityLoop_ultraCheckEditor_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void tailLoop_ultraCheckEditor_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		private void movement_listView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void particleSize_listView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void gravity_listView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}

		private void tail_listView_SelectedIndexChanged(object sender, System.EventArgs e)
		{
		}



		private void MainForm_Load(object sender, System.EventArgs e)
		{

			// Keeps the timer off during InitializeSentinel so no tick can call Check before the
			// sentinel is set up.
			sentinel_timer.Enabled = false;

			// A failed setup closes the form at once.
			if(!this.InitializeSentinel())
			{
				this.Close();
			}
			sentinel_timer.Enabled = true;
		}

		private unsafe void sentinel_timer_Tick(object sender, System.EventArgs e)
		{
			// MessageBox.Show runs a message loop, so a timer left on could fire again and nest
			// prompts while the user is still answering; the timer stays off until the check ends.
			sentinel_timer.Enabled = false;

			// With useProtection false no check is made and the timer is just re-armed.
			if (useProtection)
			{
				// Check is passed the form's window handle as a raw pointer, which is why the
				// method is unsafe.
				if(!this.sentinel.Check(this.Handle.ToPointer()))
				{
					// After a failed check the user gets one prompt and one retry. Only a second
					// failure closes the form.
					MessageBox.Show("Please insert key on USB/parallel port");

					if(!this.sentinel.Check(this.Handle.ToPointer()))
					{
						MessageBox.Show("Key not detected! Program exit...");
						this.Close();
					}
				}
			}
			sentinel_timer.Enabled = true;
		}

		private void addCue_menuItem_Click(object sender, System.EventArgs e)
		{
			// The Vertical cursor is the flag that makes the next behaviors_timeline_MouseDown
			// place a new cue. Nothing happens with no behavior selected.
			if(this.selectedBehavior!=null)
			{
				this.behaviors_timeline.CursorType=CursorViewType.Vertical;
			}
		}

		private void deleteCues_menuItem_Click(object sender, System.EventArgs e)
		{
			if(this.selectedBehavior!=null)
			{
				if(this.behaviors_timeline.SelectedCues.Count>0)
				{
					// Each selected timeline cue carries its model cue in Tag. That model cue is
					// removed from the behavior, and the timeline is rebuilt once after the loop.
					for(int i=0;i<this.behaviors_timeline.SelectedCues.Count;i++)
					{
						VSDComponents.TimelineCue						timelineCue=(VSDComponents.TimelineCue)this.behaviors_timeline.SelectedCues[i];
						VSDSupport.Particles.BehaviorCue				pgCue=(VSDSupport.Particles.BehaviorCue)timelineCue.Tag;

						this.selectedBehavior.Cues.Remove(pgCue);
					}
					this.ShowBehaviorCues();
				}
			}
		}

		private void behaviors_timeline_Click(object sender, System.EventArgs e)
		{

		}

		private void behaviors_timeline_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(this.selectedBehavior!=null)
			{
				// A Vertical cursor means the add-cue menu item was used. This click places the
				// cue, and the cursor goes back to Default so later clicks select cues again.
				if(this.behaviors_timeline.CursorType==CursorViewType.Vertical)
				{
					this.behaviors_timeline.CursorType=CursorViewType.Default;

					VSDSupport.Particles.BehaviorCue				pgCue=new VSDSupport.Particles.BehaviorCue();

					// Converts the click's pixel X into a frame: strip the left border, divide by
					// pixels per frame, add the scroll offset. With X=130, border 10, spacing 12
					// and offset 5, Time is (130-10)/12+5 = 15.
					pgCue.Time=((e.X-this.behaviors_timeline.HorizontalBorderSpacing)/this.behaviors_timeline.FramesSpacing + this.behaviors_timeline.Offset);
					this.selectedBehavior.Cues.Add(pgCue);

					this.ShowBehaviorCues();
				}
				else
				{
					// The property grid follows the selection. One cue passes its position in
					// selectedBehavior.Cues, several cues pass -1, and no cue passes 999.
					if(this.behaviors_timeline.SelectedCues.Count>0)
					{
						if(this.behaviors_timeline.SelectedCues.Count==1)
						{
							VSDComponents.TimelineCue					timelineCue=(VSDComponents.TimelineCue)this.behaviors_timeline.SelectedCues[0];
							VSDSupport.Particles.BehaviorCue			pgCue=(VSDSupport.Particles.BehaviorCue)timelineCue.Tag;

							// Matches by reference, because the timeline cue's Tag holds the same
							// BehaviorCue object that is stored in the behavior.
							for(int i=0;i<this.selectedBehavior.Cues.Count;i+=1)
							{
								if(this.selectedBehavior.Cues[i] == pgCue)
								{
									this.SetPropertyGridContent(i);
								}
							}
						}
						else
						{
							this.SetPropertyGridContent(-1);
						}
					}
					else
					{
						this.SetPropertyGridContent(999);
					}

				}

			}

		}

		private void behaviors_timeline_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(this.selectedBehavior!=null)
			{
				if(this.behaviors_timeline.SelectedCues.Count>0)
				{
					// Whenever anything is selected, every cue on the timeline, not just the
					// selected ones, has its time copied back into its BehaviorCue. This keeps the
					// model in step with times changed on the timeline.
					for(int i=0;i<this.behaviors_timeline.GetCueCount();i++)
					{
						VSDComponents.TimelineCue		timelineCue=this.behaviors_timeline.GetCue(i);
						VSDSupport.Particles.BehaviorCue pgCue=(VSDSupport.Particles.BehaviorCue)timelineCue.Tag;

						pgCue.Time=timelineCue.Time;
					}
				}
			}
		}

		/// <summary>
		/// Returns the model cue behind the one selected timeline cue. Returns null when no
		/// behavior is selected, when nothing is selected, or when several cues are selected.
		/// </summary>
		VSDSupport.Particles.BehaviorCue GetSelectedCue()
		{
			if(this.selectedBehavior!=null)
			{
				if(this.behaviors_timeline.SelectedCues.Count==1)
				{
					VSDComponents.TimelineCue					timelineCue=(VSDComponents.TimelineCue)this.behaviors_timeline.SelectedCues[0];

					return((VSDSupport.Particles.BehaviorCue)timelineCue.Tag);
				}
			}
			return null;
		}

		/// <summary>
		/// Gives the selected cue's position in selectedBehavior.Cues, found by reference. Returns
		/// -1 when GetSelectedCue gives null or the cue is not in the list; that value is what the
		/// modifier handlers pass to SetPropertyGridContent.
		/// </summary>
		int GetSelectedCueIndex()
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				for(int i=0;i<this.selectedBehavior.Cues.Count;i+=1)
				{
					if(this.selectedBehavior.Cues[i] == pgCue)
					{
						return(i);
					}
				}
			}
			return(-1);
		}

		private void addColorModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			// Each add handler works on one fixed slot of the selected cue's Modifiers array. It
			// resets the slot and then sets its mode to Static. After that it redraws the property
			// grid for that cue.
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				// ResetModifier comes first so the slot starts from its default values before it
				// is switched to Static.
				pgCue.Modifiers[0].ResetModifier();
				pgCue.Modifiers[0].mode=VSDSupport.Particles.Modifier.ModeEnum.Static;
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void addColorIndexModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[1].ResetModifier();
				pgCue.Modifiers[1].mode=VSDSupport.Particles.Modifier.ModeEnum.Static;
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void addSizeModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[2].ResetModifier();
				pgCue.Modifiers[2].mode=VSDSupport.Particles.Modifier.ModeEnum.Static;
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void addGravityModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[3].ResetModifier();
				pgCue.Modifiers[3].mode=VSDSupport.Particles.Modifier.ModeEnum.Static;
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void addSprayModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[4].ResetModifier();
				pgCue.Modifiers[4].mode=VSDSupport.Particles.Modifier.ModeEnum.Static;
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void addMovementModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[5].ResetModifier();
				pgCue.Modifiers[5].mode=VSDSupport.Particles.Modifier.ModeEnum.Static;
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void addCueTimeModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[6].ResetModifier();
				pgCue.Modifiers[6].mode=VSDSupport.Particles.Modifier.ModeEnum.Static;
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void addVectorBaseModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[7].ResetModifier();
				pgCue.Modifiers[7].mode=VSDSupport.Particles.Modifier.ModeEnum.Static;
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		/// <summary>
		/// Each delete handler resets the same slot its add handler uses, but does not set the mode
		/// afterwards.
		/// </summary>
		private void deleteColorModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[0].ResetModifier();
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void deleteColorIndexModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[1].ResetModifier();
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void deleteSizeModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[2].ResetModifier();
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void deleteGravityModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[3].ResetModifier();
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void deleteSprayModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[4].ResetModifier();
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void deleteMovementModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[5].ResetModifier();
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void deleteCueTimeModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[6].ResetModifier();
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void deleteVectorBaseModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				pgCue.Modifiers[7].ResetModifier();
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void visualizationMode_comboBox_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The chosen combo index is stored as the visualization mode. The preview timer is
			// stopped before the selected behavior's properties are shown again in that mode.
			this.visualizationMode=this.visualizationMode_comboBox.SelectedIndex;

			if(this.selectedBehavior!=null)
			{
				this.preview_timer.Enabled=false;
				this.ShowSelectedBehaviorProperties();
			}
		}


		private void import3DS_menuItem_Click(object sender, System.EventArgs e)
		{
			// 3DS import runs only once a library file name is set. With an empty name the click
			// does nothing.
			if(this.currentLibraryFilename!="")
			{
				this.Import3DS();
			}
		}

		private void importItem_Click(object sender, System.EventArgs e)
		{
			// The file picker shows only .pgi item files.
			OpenFileDialog ofd=new OpenFileDialog();
			ofd.Filter="Particle Generator Item (*.pgi)|*.pgi";
			if(ofd.ShowDialog()==DialogResult.OK)
			{
				MainForm.library.ImportItem(ofd.FileName);
				// Rebuilding the library tree would collapse it. The expanded state of its nodes
				// is saved before RefreshLibraryTree and restored after, so the user's view
				// survives the refresh.
				bool[] nodesExpanded=this.SaveLibraryTreeNodesState();
				this.RefreshLibraryTree();
				this.RestoreLibraryTreeNodesState(nodesExpanded);
			}
		}

		private void exportItem_Click(object sender, System.EventArgs e)
		{
			// Export handles exactly one selected node below the root. With no selection, several
			// or the root, the click does nothing.
			if(this.library_ultraTree.SelectedNodes.Count==1 && this.library_ultraTree.SelectedNodes[0].Parent!=null)
			{
				SaveFileDialog sfd=new SaveFileDialog();
				sfd.Filter="Particle Generator Item (*.pgi)|*.pgi";
				if(sfd.ShowDialog()==DialogResult.OK)
				{
					// The parent node's key chooses which library list the item is exported from,
					// and the node text names the item in that list.
					Infragistics.Win.UltraWinTree.UltraTreeNode node=this.library_ultraTree.SelectedNodes[0];
					Infragistics.Win.UltraWinTree.UltraTreeNode parentNode=node.Parent;

					// Each key is tested on its own. A parent key outside these five still shows
					// the save dialog, but nothing is exported.
					if(parentNode.Key.Equals("sprays"))
					{
						MainForm.library.ExportItem(sfd.FileName,node.Text,VSDSupport.PARTICLE_LIBRARY_LIST.PARTICLE_LIBRARY_LIST_SPRAY);
					}
					if(parentNode.Key.Equals("behaviors"))
					{
						MainForm.library.ExportItem(sfd.FileName,node.Text,VSDSupport.PARTICLE_LIBRARY_LIST.PARTICLE_LIBRARY_LIST_BEHAVIOR);
					}
					if(parentNode.Key.Equals("meshes"))
					{
						MainForm.library.ExportItem(sfd.FileName,node.Text,VSDSupport.PARTICLE_LIBRARY_LIST.PARTICLE_LIBRARY_LIST_MESH);
					}
					if(parentNode.Key.Equals("appearances"))
					{
						MainForm.library.ExportItem(sfd.FileName,node.Text,VSDSupport.PARTICLE_LIBRARY_LIST.PARTICLE_LIBRARY_LIST_APPEARANCE);
					}
					if(parentNode.Key.Equals("particles"))
					{
						MainForm.library.ExportItem(sfd.FileName,node.Text,VSDSupport.PARTICLE_LIBRARY_LIST.PARTICLE_LIBRARY_LIST_PARTICLE);
					}

				}
			}
		}

		private void addAdvancedMovementModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				// Slot 8 follows the same reset-then-Static pattern as the other add handlers.
				pgCue.Modifiers[8].ResetModifier();
				pgCue.Modifiers[8].mode=VSDSupport.Particles.Modifier.ModeEnum.Static;
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void addSmokeModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				// Slot 9 uses the same pattern.
				pgCue.Modifiers[9].ResetModifier();
				pgCue.Modifiers[9].mode=VSDSupport.Particles.Modifier.ModeEnum.Static;
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void deleteAdvancedMovementModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				// Slot 8 delete only resets, like the other delete handlers.
				pgCue.Modifiers[8].ResetModifier();
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void deleteSmokeModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				// Slot 9 delete only resets.
				pgCue.Modifiers[9].ResetModifier();
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void addCoreLightModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				// Slot 10 add resets the slot and marks it Static.
				pgCue.Modifiers[10].ResetModifier();
				pgCue.Modifiers[10].mode=VSDSupport.Particles.Modifier.ModeEnum.Static;
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void deleteCoreLightModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				// Slot 10 delete resets without setting a mode.
				pgCue.Modifiers[10].ResetModifier();
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void addGlowModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				// Slot 11 add resets the slot and marks it Static.
				pgCue.Modifiers[11].ResetModifier();
				pgCue.Modifiers[11].mode=VSDSupport.Particles.Modifier.ModeEnum.Static;
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

		private void deleteGlowModifier_menuItem_Click(object sender, System.EventArgs e)
		{
			VSDSupport.Particles.BehaviorCue pgCue=GetSelectedCue();

			if(pgCue!=null)
			{
				// Slot 11 delete resets without setting a mode and then redraws the grid for the
				// same cue index.
				pgCue.Modifiers[11].ResetModifier();
				this.SetPropertyGridContent(this.GetSelectedCueIndex());
			}
		}

	}
}
