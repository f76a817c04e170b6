/*
 * Manages the library tree of the main window: deleting, duplicating and renaming library objects,
 * and showing the object picked by a double click. Each object node's key is a category prefix
 * such as spray_ or mesh_ followed by the object's index in the library, and its text holds the
 * object's name. Handlers get the index by cutting the prefix off the key. BeforeLabelEdit and
 * BeforeDelete store the node key in nodeEdited_key, and BeforeLabelEdit also stores the old name
 * in nodeEdited_text; the matching After handlers read these back, so each After handler relies on
 * its Before handler having run first. Changes set projectModified, and the Show methods fill the
 * sets list, property grid, name editors and timeline from the selected* fields.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinDock;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinToolbars;
using Infragistics.Win.UltraWinTree;

using SDLocal = Localization.SDLocalization;
using VSDPart = VSDSupport.Particles;
using VSDSupport;

#endregion //Using Directives

namespace ParticleGenerator
{
    /// <summary>
    /// This class defines the main window of the application.
    /// </summary>
    public partial class MainForm : Form
    {
		#region Menu items

		#region Edit
		/// <summary>
		///Deletes the selected library object.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void delete_menuItem_Click(object sender, System.EventArgs e)
		{
			// An empty file name means no library is open, so there is nothing to delete.
			if (currentLibraryFilename == "")
			{
				return;
			}

			// Only a single selection is handled; with no nodes or several nodes selected the
			// command does nothing.
			if (library_ultraTree.SelectedNodes.Count == 1)
			{
				// The key gives the node's kind. Category nodes and the root have keys without
				// these prefixes, so they are ignored below.
				string nodeType = library_ultraTree.SelectedNodes [0].Key;

				if (nodeType.StartsWith("spray_") ||
					nodeType.StartsWith("behavior_") ||
					nodeType.StartsWith("mesh_") ||
					nodeType.StartsWith("appearance_") ||
					nodeType.StartsWith("particle_"))
				{
					// Nothing is deleted unless the user answers Yes.
					if (VSDSupport.Messages.AskMessageBox(messages.getMessage("MsgPGEMessageBox_CancelConfirm"),
						                                 messages.getMessage("MsgPGEMessageBox_Title")) ==
					                                    	DialogResult.Yes)
					{
						// The prefixes differ from each other, so at most one of these branches
						// runs. Here the object is deleted by its name (the node text), not by the
						// index held in the key.
						if (nodeType.StartsWith("spray_"))
						{
							library.DeleteSpray(library_ultraTree.SelectedNodes [0].Text);
							// The node is removed from its category node under the libraryName
							// root. Each prefix needs its own category key, so spray_ nodes live
							// under sprays and mesh_ nodes under meshes.
							library_ultraTree.Nodes ["libraryName"].Nodes ["sprays"].Nodes.Remove(library_ultraTree.SelectedNodes [0]);	
							projectModified = true;
						}
						if (nodeType.StartsWith("behavior_"))
						{
							library.DeleteBehavior(library_ultraTree.SelectedNodes [0].Text);
							library_ultraTree.Nodes ["libraryName"].Nodes ["behaviors"].Nodes.Remove(library_ultraTree.SelectedNodes [0]);
							projectModified = true;
						}
						if (nodeType.StartsWith("mesh_"))
						{
							library.DeletePolygonContainer(library_ultraTree.SelectedNodes [0].Text);
							library_ultraTree.Nodes ["libraryName"].Nodes ["meshes"].Nodes.Remove(library_ultraTree.SelectedNodes [0]);	
							projectModified = true;
						}
						if (nodeType.StartsWith("appearance_"))
						{
							library.DeleteAppearanceContainer(library_ultraTree.SelectedNodes [0].Text);
							library_ultraTree.Nodes ["libraryName"].Nodes ["appearances"].Nodes.Remove(library_ultraTree.SelectedNodes [0]);
							projectModified = true;
						}
						if (nodeType.StartsWith("particle_"))
						{
							library.DeleteParticle(library_ultraTree.SelectedNodes [0].Text);
							library_ultraTree.Nodes ["libraryName"].Nodes ["particles"].Nodes.Remove(library_ultraTree.SelectedNodes [0]);
							projectModified = true;
						}

						// The tree is rebuilt from the library. The nodes' state is saved before
						// the rebuild and restored after it, so the rebuild does not reset it.
						bool [] currentState = SaveLibraryTreeNodesState();
						RefreshLibraryTree();
						RestoreLibraryTreeNodesState(currentState);
					}
				}
			}
		}
		
		
		/// <summary>
		/// Copies the single selected library object, names the copy through CheckForExistingObject
		/// and adds it to the library. Unlike delete, no confirmation is asked, and the new node
		/// appears only through the tree rebuild that follows.
		/// </summary>
		private void duplicate_menuItem_Click(object sender, System.EventArgs e)
		{
			if (currentLibraryFilename == "")
			{
				return;
			}

			if (library_ultraTree.SelectedNodes.Count == 1)
			{
				string nodeType = library_ultraTree.SelectedNodes [0].Key;

				if (nodeType.StartsWith("spray_") ||
					nodeType.StartsWith("behavior_") ||
					nodeType.StartsWith("mesh_") ||
					nodeType.StartsWith("appearance_") ||
					nodeType.StartsWith("particle_"))
				{
					if (nodeType.StartsWith("spray_"))
					{
						// The original is looked up by the name in the node text. Duplicate
						// returns the copy that is added, and the original stays in the library.
						VSDPart.Spray oldObject = library.get_Spray(library_ultraTree.SelectedNodes [0].Text);
						VSDPart.Spray newObject = oldObject.Duplicate();
						// The copy's name is passed to CheckForExistingObject together with the
						// category word, and its result becomes the name stored in the library.
						newObject.Name = CheckForExistingObject(newObject.Name, "spray");
						library.AddSpray(newObject);
						bool [] currentState = SaveLibraryTreeNodesState();
						RefreshLibraryTree();
						RestoreLibraryTreeNodesState(currentState);
						projectModified = true;
					}

					if (nodeType.StartsWith("behavior_"))
					{
						VSDPart.Behavior oldObject = library.get_Behavior(library_ultraTree.SelectedNodes [0].Text);
						VSDPart.Behavior newObject = oldObject.Duplicate();
						newObject.Name = CheckForExistingObject(newObject.Name, "behavior");
						library.AddBehavior(newObject);
						bool [] currentState = SaveLibraryTreeNodesState();
						RefreshLibraryTree();
						RestoreLibraryTreeNodesState(currentState);
						projectModified = true;

					}

					// Meshes are stored as polygon containers and appearances as appearance
					// containers, so the category words passed here differ from the library method
					// names.
					if (nodeType.StartsWith("mesh_"))
					{
						VSDPart.PolygonContainer oldObject = library.get_PolygonContainer(library_ultraTree.SelectedNodes [0].Text);
						VSDPart.PolygonContainer newObject = oldObject.Duplicate();
						newObject.Name = CheckForExistingObject(newObject.Name, "mesh");
						library.AddPolygonContainer(newObject);
						bool [] currentState = SaveLibraryTreeNodesState();
						RefreshLibraryTree();
						RestoreLibraryTreeNodesState(currentState);
						projectModified = true;
					}

					if (nodeType.StartsWith("appearance_"))
					{
						VSDPart.ParticleAppearanceContainer oldObject = library.get_AppearanceContainer(library_ultraTree.SelectedNodes [0].Text);
						VSDPart.ParticleAppearanceContainer newObject = oldObject.Duplicate();
						newObject.Name = CheckForExistingObject(newObject.Name, "appearance");
						library.AddParticleAppearanceContainer(newObject);
						bool [] currentState = SaveLibraryTreeNodesState();
						RefreshLibraryTree();
						RestoreLibraryTreeNodesState(currentState);
						projectModified = true;
					}
					if (nodeType.StartsWith("particle_"))
					{
						VSDPart.Particle oldObject = library.get_Particle(library_ultraTree.SelectedNodes [0].Text);
						VSDPart.Particle newObject = oldObject.Duplicate();
						newObject.Name = CheckForExistingObject(newObject.Name, "particle");
						library.AddParticle(newObject);
						bool [] currentState = SaveLibraryTreeNodesState();
						RefreshLibraryTree();
						RestoreLibraryTreeNodesState(currentState);
						projectModified = true;
					}
				}
			}
		}


		#endregion //Edit

		#endregion //Menu items


		#region Library tree handlers


		#region Edit
		/// <summary>
		///This handler allows the user to edit the name of a library object.
		///</summary>
		///<param name="sender"></param>
		///<param name="e"></param>
		private void library_ultraTree_BeforeLabelEdit(object sender, CancelableNodeEventArgs e)
		{
			// With no library open, the label edit is refused before it starts.
			if (currentLibraryFilename == "")
			{
				e.Cancel = true;

				return;
			}

			if (library_ultraTree.SelectedNodes.Count == 1)
			{
				// The key is kept for AfterLabelEdit, which parses the object's index from it.
				nodeEdited_key = library_ultraTree.SelectedNodes [0].Key;

				// Category and root nodes cannot be renamed, so the edit is cancelled. The key is
				// still stored, but it matches no prefix in AfterLabelEdit.
				if (!nodeEdited_key.StartsWith("spray_") &&
					!nodeEdited_key.StartsWith("behavior_") &&
					!nodeEdited_key.StartsWith("mesh_") &&
					!nodeEdited_key.StartsWith("appearance_") &&
					!nodeEdited_key.StartsWith("particle_"))
				{
					e.Cancel = true;
				}

				// The name from before the edit is stored so AfterLabelEdit can tell whether the
				// renamed object is the one now shown.
				nodeEdited_text = library_ultraTree.SelectedNodes [0].Text;
			}
			else
			{
				// Without a single selected node no library object can be renamed.
				e.Cancel = true;
			}
		}

		/// <summary>
		///This handler applies possible changes made in name editing.
		///</summary>
		///<param name="sender"></param>
		///<param name="e"></param>
		private void library_ultraTree_AfterLabelEdit(object sender, NodeEventArgs e)
		{
			//Checking whether current selected object is edited.
			bool editingCurrentSelectedObject = false;

			// An empty key means no edit has begun on a single selected node, so there is
			// nothing in the library to rename.
			if (nodeEdited_key.Length > 0)
			{
				// The number after the prefix picks the object. For example, 'spray_3' gives
				// Substring(6) = "3", so spray 3 takes the edited text as its name.
				if (nodeEdited_key.StartsWith("spray_"))
				{
					// The selected spray's name is matched against the old name to tell whether
					// the shown spray is being renamed. This check must run before the rename
					// changes the name.
					if (selectedSpray != null && string.Compare(selectedSpray.Name, nodeEdited_text) == 0)
					{
						editingCurrentSelectedObject = true;
					}

					library.get_Spray(General.ToInt32(nodeEdited_key.Substring(6))).Name = e.TreeNode.Text;
					projectModified = true;

					if (editingCurrentSelectedObject)
					{
						// The shown spray is fetched again through the selected node's key and its
						// properties are redrawn, so both name editors show the new name.
						selectedSpray = library.get_Spray(General.ToInt32(library_ultraTree.SelectedNodes [0].Key.Substring(6)));
						selectedSprayName = selectedSpray.Name;

						ShowSelectedSprayProperties();
						ClearOperationList();
					}
				}
				// Behaviors are renamed without the check against the shown object and without
				// redrawing it.
				if (nodeEdited_key.StartsWith("behavior_"))
				{
					library.get_Behavior(General.ToInt32(nodeEdited_key.Substring(9))).Name = e.TreeNode.Text;
					projectModified = true;
				}
				// Substring(5) drops 'mesh_'. The same reselect-and-redraw steps as for sprays
				// follow.
				if (nodeEdited_key.StartsWith("mesh_"))
				{
					if (selectedPolygonContainer != null && string.Compare(selectedPolygonContainer.Name, nodeEdited_text) == 0)
					{
						editingCurrentSelectedObject = true;
					}

					library.get_PolygonContainer(General.ToInt32(nodeEdited_key.Substring(5))).Name = e.TreeNode.Text;
					projectModified = true;

					if (editingCurrentSelectedObject)
					{
						selectedPolygonContainer = library.get_PolygonContainer(General.ToInt32(library_ultraTree.SelectedNodes [0].Key.Substring(5)));
						selectedPolygonContainerName = selectedPolygonContainer.Name;

						ShowSelectedPolygonContainerProperties();
						ClearOperationList();
					}
				}
				// 'appearance_' is 11 characters long, so Substring(11) yields the index.
				if (nodeEdited_key.StartsWith("appearance_"))
				{
					if (selectedAppearanceContainer != null && string.Compare(selectedAppearanceContainer.Name, nodeEdited_text) == 0)
					{
						editingCurrentSelectedObject = true;
					}

					library.get_AppearanceContainer(General.ToInt32(nodeEdited_key.Substring(11))).Name = e.TreeNode.Text;
					projectModified = true;

					if (editingCurrentSelectedObject)
					{
						selectedAppearanceContainer = library.get_AppearanceContainer(General.ToInt32(library_ultraTree.SelectedNodes [0].Key.Substring(11)));
						selectedAppearanceContainerName = selectedAppearanceContainer.Name;

						ShowSelectedAppearanceContainerProperties();
						ClearOperationList();
					}
				}
				// 'particle_' is 9 characters long, the same length as 'behavior_', so both use
				// Substring(9).
				if (nodeEdited_key.StartsWith("particle_"))
				{
					if (selectedParticle != null && string.Compare(selectedParticle.Name, nodeEdited_text) == 0)
					{
						editingCurrentSelectedObject = true;
					}

					library.get_Particle(General.ToInt32(nodeEdited_key.Substring(9))).Name = e.TreeNode.Text;
					projectModified = true;

					if (editingCurrentSelectedObject)
					{
						selectedParticle = library.get_Particle(General.ToInt32(library_ultraTree.SelectedNodes [0].Key.Substring(9)));
						selectedParticleName = selectedParticle.Name;

						ShowSelectedParticleProperties();
						ClearOperationList();
					}
				}
			}
		}

		/// <summary>
		///This handler asks for confirmation before a library object is deleted.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void library_ultraTree_BeforeDelete(object sender, BeforeNodesDeletedEventArgs e)
		{
			// With no library open, deletion is refused.
			if (currentLibraryFilename == "")
			{
				e.Cancel = true;

				return;
			}

			if (library_ultraTree.SelectedNodes.Count == 1)
			{
				// The key is kept for AfterDelete, which removes the library object by the index
				// it holds.
				nodeEdited_key = library_ultraTree.SelectedNodes [0].Key;

				// As with the Delete menu item, category nodes and the root cannot be deleted.
				if (!nodeEdited_key.StartsWith("spray_") &&
					!nodeEdited_key.StartsWith("behavior_") &&
					!nodeEdited_key.StartsWith("mesh_") &&
					!nodeEdited_key.StartsWith("appearance_") &&
					!nodeEdited_key.StartsWith("particle_"))
				{
					e.Cancel = true;

					return;
				}

				// The tree's own prompt is turned off, so the only prompt the user sees is the
				// confirmation below.
				e.DisplayPromptMsg = false;

				// Any answer but Yes cancels the delete, leaving both the node and the library
				// object in place.
				if (VSDSupport.Messages.AskMessageBox(messages.getMessage("MsgPGEMessageBox_CancelConfirm"),
					                                 messages.getMessage("MsgPGEMessageBox_Title")) !=
					                                    DialogResult.Yes)
				{
					e.Cancel = true;

					return;
				}

				// Only reached after the user answered Yes.
				e.Cancel = false;
			}
			else
			{
				// Without a single selected node no library object can be deleted, and
				// nodeEdited_key still holds an earlier node's key.
				e.Cancel = true;
			}
		}

		/// <summary>
		///This handler removes the deleted object from the library.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void library_ultraTree_AfterDelete(object sender, EventArgs e)
		{
			// An empty key means BeforeDelete has stored no key, so nothing is removed.
			if (nodeEdited_key.Length > 0)
			{
				// The object is deleted by the index parsed from the stored key. For example,
				// 'particle_2' reaches the particle branch below, where Substring(9) = "2".
				if (nodeEdited_key.StartsWith("spray_"))
				{
					library.DeleteSpray(General.ToInt32(nodeEdited_key.Substring(6)));
					projectModified = true;
				}
				if (nodeEdited_key.StartsWith("behavior_"))
				{
					library.DeleteBehavior(General.ToInt32(nodeEdited_key.Substring(9)));
					projectModified = true;
				}
				if (nodeEdited_key.StartsWith("mesh_"))
				{
					library.DeletePolygonContainer(General.ToInt32(nodeEdited_key.Substring(5)));
					projectModified = true;
				}
				if (nodeEdited_key.StartsWith("appearance_"))
				{
					library.DeleteAppearanceContainer(General.ToInt32(nodeEdited_key.Substring(11)));
					projectModified = true;
				}
				if (nodeEdited_key.StartsWith("particle_"))
				{
					library.DeleteParticle(General.ToInt32(nodeEdited_key.Substring(9)));
					projectModified = true;
				}

				// The remaining nodes' keys still hold the old indexes, so the tree is rebuilt.
				bool [] currentState = SaveLibraryTreeNodesState();
				RefreshLibraryTree();
				RestoreLibraryTreeNodesState(currentState);
			}
		}
		#endregion //Edit

        #region Selection

        /// <summary>
        ///This handler reacts to a node double click under the library tree betweene different node types.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void library_ultraTree_DoubleClick(object sender, System.EventArgs e)
        {
            // Every selection is cleared first, so after a double click only the clicked node's
            // object is selected. On a category or root node, or with several nodes selected, all
            // of them stay null.
            selectedSpray = null;
            selectedSprayName = "";
            selectedParticle = null;
            selectedParticleName = "";
            selectedAppearanceContainer = null;
            selectedAppearanceContainerName = "";
            selectedPolygonContainer = null;
            selectedPolygonContainerName = "";
            selectedBehavior = null;
            selectedBehaviorName = "";

            if (library_ultraTree.SelectedNodes.Count == 1)
            {
                // Each branch looks up the object by the index in the key, stores it and its name,
                // shows its properties and clears the operation list.
                if (library_ultraTree.SelectedNodes[0].Key.StartsWith("spray_"))
                {
                    selectedSpray = library.get_Spray(General.ToInt32(library_ultraTree.SelectedNodes[0].Key.Substring(6)));
                    selectedSprayName = selectedSpray.Name;

                    ShowSelectedSprayProperties();
                    ClearOperationList();

                    // The property grid gets no context menu for objects other than behaviors.
                    properties_vsdPropertyGrid.ContextMenu = null;
                }
                if (library_ultraTree.SelectedNodes[0].Key.StartsWith("particle_"))
                {
                    selectedParticle = library.get_Particle(General.ToInt32(library_ultraTree.SelectedNodes[0].Key.Substring(9)));
                    selectedParticleName = selectedParticle.Name;

                    ShowSelectedParticleProperties();
                    ClearOperationList();

                    properties_vsdPropertyGrid.ContextMenu = null;
                }
                if (library_ultraTree.SelectedNodes[0].Key.StartsWith("appearance_"))
                {
                    selectedAppearanceContainer = library.get_AppearanceContainer(General.ToInt32(library_ultraTree.SelectedNodes[0].Key.Substring(11)));
                    selectedAppearanceContainerName = selectedAppearanceContainer.Name;

                    ShowSelectedAppearanceContainerProperties();
                    ClearOperationList();

                    properties_vsdPropertyGrid.ContextMenu = null;
                }
                if (library_ultraTree.SelectedNodes[0].Key.StartsWith("mesh_"))
                {
                    selectedPolygonContainer = library.get_PolygonContainer(General.ToInt32(library_ultraTree.SelectedNodes[0].Key.Substring(5)));
                    selectedPolygonContainerName = selectedPolygonContainer.Name;

                    ShowSelectedPolygonContainerProperties();
                    ClearOperationList();

                    properties_vsdPropertyGrid.ContextMenu = null;
                }
                if (library_ultraTree.SelectedNodes[0].Key.StartsWith("behavior_"))
                {
                    selectedBehavior = library.get_Behavior(General.ToInt32(library_ultraTree.SelectedNodes[0].Key.Substring(9)));
                    selectedBehaviorName = selectedBehavior.Name;

                    ShowSelectedBehaviorProperties();
                    ClearOperationList();

                    // Only behaviors get behaviorCue_contextMenu on the property grid.
                    properties_vsdPropertyGrid.ContextMenu = behaviorCue_contextMenu;
                }
            }
        }
        #endregion //Selection
		#endregion //Library tree handlers

        #region Object display through controls

        /// <summary>
        /// Shows the selected spray: one checked list item per data node, the property grid content
        /// chosen by -1, and the name in both name editors. The particle executer is then
        /// initialised again. Nothing happens when no spray is selected.
        /// </summary>
        public void ShowSelectedSprayProperties()
        {
            if (selectedSpray != null)
            {
                sets_listView.Items.Clear();

                foreach (VSDPart.SprayDataNode node in selectedSpray.NodeList.Nodes)
                {
                    System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(node.Name);
                    item.Checked = true;

                    sets_listView.Items.Add(item);
                }

                SetPropertyGridContent(-1);

                objectName1_ultraTextEditor.Text = selectedSpray.Name;
                objectName2_ultraTextEditor.Text = selectedSpray.Name;
				
                InitializeParticleExecuter();
            }
        }

        /// <summary>
        /// Particles have no sets, so the list is only emptied, and the property grid content is
        /// chosen by 0.
        /// </summary>
        public void ShowSelectedParticleProperties()
        {
            if (selectedParticle != null)
            {
                sets_listView.Items.Clear();

                SetPropertyGridContent(0);

                objectName1_ultraTextEditor.Text = selectedParticle.Name;
                objectName2_ultraTextEditor.Text = selectedParticle.Name;
				
                InitializeParticleExecuter();
            }
        }

        /// <summary>
        /// Lists every appearance in the container by name, each one checked, in index order from 0
        /// to GetAppearanceCount() - 1.
        /// </summary>
        public void ShowSelectedAppearanceContainerProperties()
        {
            if (selectedAppearanceContainer != null)
            {
                sets_listView.Items.Clear();

                for (int i = 0; i < selectedAppearanceContainer.GetAppearanceCount(); i++)
                {
                    System.Windows.Forms.ListViewItem item = new System.Windows.Forms.ListViewItem(selectedAppearanceContainer.GetAppearance(i).Name);
                    item.Checked = true;

                    sets_listView.Items.Add(item);
                }

                SetPropertyGridContent(-1);

                objectName1_ultraTextEditor.Text = selectedAppearanceContainer.Name;
                objectName2_ultraTextEditor.Text = selectedAppearanceContainer.Name;
				
                InitializeParticleExecuter();
            }
        }

        /// <summary>
        /// Meshes leave sets_listView as it is. Only the property grid, the name editors and the
        /// executer are updated.
        /// </summary>
        private void ShowSelectedPolygonContainerProperties()
        {
            if (selectedPolygonContainer != null)
            {
                SetPropertyGridContent(-1);

                objectName1_ultraTextEditor.Text = selectedPolygonContainer.Name;
                objectName2_ultraTextEditor.Text = selectedPolygonContainer.Name;
				
                InitializeParticleExecuter();
            }
        }

        private void ShowBehaviorList(System.Windows.Forms.ListView listView, int idx)
        {
        }

        private void ShowBehaviorParameters()
        {
        }

        /// <summary>
        /// Rebuilds the behavior timeline. Old cues are removed, then one TimelineCue is added for
        /// each behavior cue, placed at that cue's time and carrying the cue itself, and finally
        /// the timeline is redrawn.
        /// </summary>
        private void ShowBehaviorCues()
        {
            if (selectedBehavior != null)
            {
                behaviors_timeline.ClearCues();

                for (int j = 0; j < selectedBehavior.Cues.Count; j++)
                {
                    // Each entry of Cues is cast, so each one must be a BehaviorCue.
                    VSDPart.BehaviorCue cue = (VSDPart.BehaviorCue)selectedBehavior.Cues[j];
                    VSDComponents.TimelineCue timelineCue = new VSDComponents.TimelineCue(cue.Time, cue);
                    behaviors_timeline.AddCue(timelineCue);
                }

                behaviors_timeline.Refresh();
            }
        }

        /// <summary>
        /// Removes every cue from the timeline. Unlike ShowBehaviorCues, it does not call Refresh.
        /// </summary>
        private void ResetBehaviorsTimeline()
        {
            behaviors_timeline.ClearCues();
        }

        /// <summary>
        /// Shows the selected behavior with property grid content 999, then sets up the testing
        /// parameters and the executer before the cues are drawn on the timeline.
        /// </summary>
        private void ShowSelectedBehaviorProperties()
        {
            if (selectedBehavior != null)
            {
                SetPropertyGridContent(999);

                objectName1_ultraTextEditor.Text = selectedBehavior.Name;
                objectName2_ultraTextEditor.Text = selectedBehavior.Name;

                InitializeTestingParameters();

                InitializeParticleExecuter();


                ShowBehaviorCues();
            }
        }

        #endregion

        #region Miscelaneous Processing functions

        /// <summary>
        /// Cuts library.ParticleBitmap into TilingU by TilingV equal tiles and keeps them in
        /// particleBitmaps in row order, so tile index = j * TilingU + i. With a 256 by 128 bitmap,
        /// TilingU 4 and TilingV 2, each tile is 64 by 64, and tile 6 (j = 1, i = 2) comes from x
        /// 128 to 192 and y 64 to 128.
        /// </summary>
        public void RecomputeBitmaps()
        {
            // The tiles are made only while particleBitmaps is null. Once the list is filled,
            // later calls return without change until the field is set back to null.
            if (particleBitmaps == null)
            {
                // Integer division drops leftover pixels: a width of 100 with TilingU 3 gives w =
                // 33, so the last column of pixels is never copied. Both tiling counts must be
                // nonzero because they are divisors.
                int w = library.ParticleBitmap.Width / library.TilingU;
                int h = library.ParticleBitmap.Height / library.TilingV;

                particleBitmaps = new ArrayList();
                for (int j = 0; j < library.TilingV; j++)
                {
                    for (int i = 0; i < library.TilingU; i++)
                    {
                        // Tiles are 24-bit RGB, so they have no alpha channel.
                        Bitmap bitmap = new Bitmap(w, h, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                        Graphics g = Graphics.FromImage(bitmap);
                        // Each tile copies its whole w by h area; for w = 32 the source spans x
                        // from i * 32 to (i + 1) * 32 exclusive.
                        g.DrawImage(library.ParticleBitmap, Rectangle.FromLTRB(0, 0, w, h), Rectangle.FromLTRB(i * w, j * h, (i + 1) * w, (j + 1) * h), GraphicsUnit.Pixel);
                        // The Graphics is disposed once the tile is drawn, while the bitmap itself
                        // is kept in the list.
                        g.Dispose();

                        particleBitmaps.Add(bitmap);
                    }
                }
            }
        }
        #endregion //Miscelaneous Processing functions

    }
}
