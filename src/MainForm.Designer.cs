using System;

namespace ParticleGenerator
{
    partial class MainForm
    {
        private void preview_pictureBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (renderer == null && particleExecuter == null)
                return;

	        if ( buttonClicked )
	        {
		        int differenceX = e.X - oldX;
		        int differenceY = e.Y - oldY;
				int i;
		        
		        if ( toolType == ToolType.MovePivot ||
		             toolType == ToolType.RotateSelectedVertexes )
		        {
					if (selectedPolygonContainer != null)
					{
						// Tratta l'asse X
						if (pivot_vectorXSelected)
						{
							float offsetX = pivot_initialSelectedVectorX_x - pivot_initialSelectedVector_x;
							float offsetY = pivot_initialSelectedVectorX_y - pivot_initialSelectedVector_y;
									
							float offsetModule = (float)Math.Sqrt( offsetX*offsetX + offsetY*offsetY );
									
							if (offsetModule > 0 )
							{
								offsetX = offsetX / offsetModule;
								offsetY = offsetY / offsetModule;
								
								float newOffset = differenceX * offsetX + differenceY * offsetY;
								
								if ( toolType == ToolType.MovePivot )
								{
									pivotX += newOffset / 1000.0f;
								}
								else if (selectedVertex != null)
								{
									for (i = 0; i < selectedVertex.Length; i++)
									{
										VSDSupport.Particles.ParticleVertex vertex = selectedPolygonContainer.GetVertex(selectedVertex[i]);
										vertex.Y -= pivotY;
										vertex.Z -= pivotZ;
										RotateVertex(vertex, newOffset / 1.0f * (float)Math.PI / 180.0f, 0.0f, 0.0f);
										vertex.Y += pivotY;
										vertex.Z += pivotZ;
										
										projectModified = true;
									}
                                    if (selectedVertex.Length == 1)
                                    {
                                        SetPropertyGridContent(selectedVertex[0]);
                                    }
								}
							}
        				}
        				
						// Tratta l'asse Y
						if (pivot_vectorYSelected)
						{
							float offsetX = pivot_initialSelectedVectorY_x - pivot_initialSelectedVector_x;
							float offsetY = pivot_initialSelectedVectorY_y - pivot_initialSelectedVector_y;
									
							float offsetModule = (float)Math.Sqrt( offsetX*offsetX + offsetY*offsetY );
									
							if (offsetModule > 0 )
							{
								offsetX = offsetX / offsetModule;
								offsetY = offsetY / offsetModule;
								
								float newOffset = differenceX * offsetX + differenceY * offsetY;
								
								if ( toolType == ToolType.MovePivot )
								{
									pivotY += newOffset / 1000.0f;
								}
								else if (selectedVertex != null)
								{
									for (i = 0; i < selectedVertex.Length; i++)
									{
										VSDSupport.Particles.ParticleVertex vertex = selectedPolygonContainer.GetVertex(selectedVertex[i]);
										vertex.X -= pivotX;
										vertex.Z -= pivotZ;
										RotateVertex(vertex, 0.0f, newOffset / 1.0f * (float)Math.PI / 180.0f, 0.0f);
										vertex.X += pivotX;
										vertex.Z += pivotZ;
									
										projectModified = true;
									}
                                    if (selectedVertex.Length == 1)
                                    {
                                        SetPropertyGridContent(selectedVertex[0]);
                                    }
								}
							}
        				}
        				
						// Tratta l'asse Z
						if (pivot_vectorZSelected)
						{
							float offsetX = pivot_initialSelectedVectorZ_x - pivot_initialSelectedVector_x;
							float offsetY = pivot_initialSelectedVectorZ_y - pivot_initialSelectedVector_y;
									
							float offsetModule = (float)Math.Sqrt( offsetX*offsetX + offsetY*offsetY );
									
							if (offsetModule > 0 )
							{
								offsetX = offsetX / offsetModule;
								offsetY = offsetY / offsetModule;
								
								float newOffset = differenceX * offsetX + differenceY * offsetY;
								
								if ( toolType == ToolType.MovePivot )
								{
									pivotZ += newOffset / 1000.0f;
								}
								else if (selectedVertex != null)
								{
									for (i = 0; i < selectedVertex.Length; i++)
									{
										VSDSupport.Particles.ParticleVertex vertex = selectedPolygonContainer.GetVertex(selectedVertex[i]);
										vertex.X -= pivotX;
										vertex.Y -= pivotY;
										RotateVertex(vertex, 0.0f, 0.0f, newOffset / 1.0f * (float)Math.PI / 180.0f);
										vertex.X += pivotX;
										vertex.Y += pivotY;
									
										projectModified = true;
									}
                                    if (selectedVertex.Length == 1)
                                    {
                                        SetPropertyGridContent(selectedVertex[0]);
                                    }
								}
							}
						}
					}
		        }

		        if ( toolType == ToolType.MoveVertex )
		        {
					if (selectedBehavior != null)
					{
						VSDSupport.Particles.BehaviorCue cue = GetSelectedCue();
						
						if (cue != null)
						{
							// Muove sull'asse X
							if (vectorXSelected)
							{
								float offsetX = initialSelectedVectorX_x - initialSelectedVector_x;
								float offsetY = initialSelectedVectorX_y - initialSelectedVector_y;
									
								float offsetModule = (float)Math.Sqrt( offsetX*offsetX + offsetY*offsetY );
									
								if (offsetModule > 0 )
								{
									offsetX = offsetX / offsetModule;
									offsetY = offsetY / offsetModule;
									
									float newOffset = differenceX * offsetX + differenceY * offsetY;
							
									cue.get_Modifiers(5).WriteFloat( 0, cue.get_Modifiers(5).ReadFloat(0) + newOffset / 10.0f);
									
									ShowCues();
									
									projectModified = true;
								}
							}
							
							// Muove sull'asse Y
							if (vectorYSelected)
							{
								float offsetX = initialSelectedVectorY_x - initialSelectedVector_x;
								float offsetY = initialSelectedVectorY_y - initialSelectedVector_y;
									
								float offsetModule = (float)Math.Sqrt( offsetX*offsetX + offsetY*offsetY );
									
								if (offsetModule > 0 )
								{
									offsetX = offsetX / offsetModule;
									offsetY = offsetY / offsetModule;
									
									float newOffset = differenceX * offsetX + differenceY * offsetY;
							
									cue.get_Modifiers(5).WriteFloat( 4, cue.get_Modifiers(5).ReadFloat(4) + newOffset / 10.0f);
									
									ShowCues();
									
									projectModified = true;
								}
							}
							
							// Muove sull'asse Z
							if (vectorZSelected)
							{
								float offsetX = initialSelectedVectorZ_x - initialSelectedVector_x;
								float offsetY = initialSelectedVectorZ_y - initialSelectedVector_y;
									
								float offsetModule = (float)Math.Sqrt( offsetX*offsetX + offsetY*offsetY );
									
								if (offsetModule > 0 )
								{
									offsetX = offsetX / offsetModule;
									offsetY = offsetY / offsetModule;
									
									float newOffset = differenceX * offsetX + differenceY * offsetY;
							
									cue.get_Modifiers(5).WriteFloat( 8, cue.get_Modifiers(5).ReadFloat(8) + newOffset / 10.0f);
									
									ShowCues();
									
									projectModified = true;
								}
							}
						}
					}
		
					if ((selectedPolygonContainer != null)&&(selectedVertex != null))
					{
						// Muove sull'asse X
						if (vectorXSelected)
						{
							float offsetX = initialSelectedVectorX_x - initialSelectedVector_x;
							float offsetY = initialSelectedVectorX_y - initialSelectedVector_y;
									
							float offsetModule = (float)Math.Sqrt( offsetX*offsetX + offsetY*offsetY );
									
							if (offsetModule > 0 )
							{
								offsetX = offsetX / offsetModule;
								offsetY = offsetY / offsetModule;
								
								float newOffset = differenceX * offsetX + differenceY * offsetY;
								
								for (i = 0; i < selectedVertex.Length; i++)
								{
									VSDSupport.Particles.ParticleVertex vertex = selectedPolygonContainer.GetVertex(selectedVertex[i]);
                                    vertex.X += newOffset / 1000.0f;
								}

								projectModified = true;
							}
						}
						
						// Muove sull'asse Y
						if (vectorYSelected)
						{
							float offsetX = initialSelectedVectorY_x - initialSelectedVector_x;
							float offsetY = initialSelectedVectorY_y - initialSelectedVector_y;
									
							float offsetModule = (float)Math.Sqrt( offsetX*offsetX + offsetY*offsetY );
									
							if (offsetModule > 0 )
							{
								offsetX = offsetX / offsetModule;
								offsetY = offsetY / offsetModule;
								
								float newOffset = differenceX * offsetX + differenceY * offsetY;
								
								for (i = 0; i < selectedVertex.Length; i++)
								{
									VSDSupport.Particles.ParticleVertex vertex = selectedPolygonContainer.GetVertex(selectedVertex[i]);
									vertex.Y += newOffset / 1000.0f;
								}
								projectModified = true;
							}
						}
						
						// Muove sull'asse Z
						if (vectorZSelected)
						{
							float offsetX = initialSelectedVectorZ_x - initialSelectedVector_x;
							float offsetY = initialSelectedVectorZ_y - initialSelectedVector_y;
									
							float offsetModule = (float)Math.Sqrt( offsetX*offsetX + offsetY*offsetY );
									
							if (offsetModule > 0 )
							{
								offsetX = offsetX / offsetModule;
								offsetY = offsetY / offsetModule;
								
								float newOffset = differenceX * offsetX + differenceY * offsetY;
								
								for (i = 0; i < selectedVertex.Length; i++)
								{
									VSDSupport.Particles.ParticleVertex vertex = selectedPolygonContainer.GetVertex(selectedVertex[i]);
									vertex.Z += newOffset / 1000.0f;
								}
								projectModified = true;
							}
						}
					}
		        }
		        
		        if (toolType == ToolType.RotateCamera)
		        {
					if (selectedBehavior != null)
					{
						if (visualizationMode == 0)
						{
							cameraRX += differenceY * 0.25f;
							cameraRY += differenceX * 0.25f;
						}
						else
						{
					        particleExecuter.RotateCamera( differenceY * 0.25f, differenceX * 0.25f, 0.0f );
						}
					}
					else
					{
						if (selectedPolygonContainer != null)
						{
							cameraRX += differenceY * 0.25f;
							cameraRY += differenceX * 0.25f;
						}
						else
						{
					        particleExecuter.RotateCamera( differenceY * 0.25f, differenceX * 0.25f, 0.0f );
						}
					}
		        }
		        
		        if (toolType == ToolType.MoveCamera)
		        {
					if (selectedBehavior != null)
					{
						if (visualizationMode == 0)
						{
							cameraX -= differenceX * 0.25f;
							cameraY += differenceY * 0.25f;
						}
						else
						{
					        particleExecuter.MoveCamera((float)(-differenceX * 0.25f), (float)(differenceY * 0.25f), 0.0f);
						}
					}
					else
					{
						if (selectedPolygonContainer != null)
						{
							cameraX -= differenceX * 0.25f;
							cameraY += differenceY * 0.25f;
						}
						else
						{
					        particleExecuter.MoveCamera((float)(-differenceX * 0.25f), (float)(differenceY * 0.25f), 0.0f);
						}
					}
		        }
		        
		        if (toolType == ToolType.ZoomCamera)
		        {
					if (selectedBehavior != null)
					{
						if (visualizationMode == 0)
						{
							cameraZ -= differenceY;
						}
						else
						{
					        particleExecuter.MoveCamera(0.0f, 0.0f, (float)(-differenceY));
						}
					}
					else
					{
						if (selectedPolygonContainer != null)
						{
							cameraZ -= differenceY;
						}
						else
						{
					        particleExecuter.MoveCamera(0.0f, 0.0f, (float)(-differenceY));
						}
					}
		        }
		
		        oldX = e.X;
		        oldY = e.Y;
	        }	
        }
        
        private void preview_pictureBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (renderer == null && particleExecuter == null)
                return;

	        buttonClicked = false;

            if (toolType == ToolType.MoveVertex && selectedVertex != null && selectedVertex.Length == 1)
            {
                SetPropertyGridContent(selectedVertex[0]);
            }
        }
        
        private void play_ultraButton_Click(object sender, System.EventArgs e)
        {
            if (particleExecuter == null)
                return;

	        if ( selectedSpray != null || 
	             selectedParticle != null ||
	             selectedAppearanceContainer != null ||
	             selectedBehavior != null )
        	{
				if (selectedBehavior != null)
				{
					if (visualizationMode == 1)
                        {
                            SetParticleExecuterPalette();
                            particleExecuter.Play();
                        }
				}
				else
				{
                    SetParticleExecuterPalette();
                    particleExecuter.Play();
				}
	        }
        }

        private void pause_ultraButton_Click(object sender, System.EventArgs e)
        {
            if (particleExecuter == null)
                return;

			if ( selectedSpray != null || 
			     selectedParticle != null ||
	             selectedAppearanceContainer != null ||
			     selectedBehavior != null )
			{
				if (selectedBehavior != null)
				{
					if (visualizationMode == 1)
					{
			            particleExecuter.Pause();
			        }
				}
				else
				{
			        particleExecuter.Pause();
				}
			}
        }

        private void stop_ultraButton_Click(object sender, System.EventArgs e)
        {
            if (particleExecuter == null)
                return;

			if ( selectedSpray != null || 
			     selectedParticle != null ||
	             selectedAppearanceContainer != null  ||
			     selectedBehavior != null )
			{
				if (selectedBehavior != null)
				{
					if (visualizationMode == 1)
					{
			            particleExecuter.Stop();
			        }
				}
				else
				{
			        particleExecuter.Stop();
				}
			}
        }       
        
        private void rotateCamera_ultraButton_Click(object sender, System.EventArgs e)
        {
	        if ( selectedSpray != null || 
	             selectedParticle != null ||
	             selectedAppearanceContainer != null ||
	             selectedPolygonContainer != null ||
	             selectedBehavior != null )
        	{
				if (selectedBehavior != null)
				{
					if (visualizationMode == 1)
					{
			            toolType = ToolType.RotateCamera;
			        }
				}
				{
			        toolType = ToolType.RotateCamera;
				}
			}
        }

        private void moveCamera_ultraButton_Click(object sender, System.EventArgs e)
        {
	        if ( selectedSpray != null || 
	             selectedParticle != null ||
	             selectedAppearanceContainer != null ||
	             selectedPolygonContainer != null ||
	             selectedBehavior != null )
	        {
				if (selectedBehavior != null)
				{
					if (visualizationMode == 1)
					{
			            toolType = ToolType.MoveCamera;
			        }
				}
				{
			        toolType = ToolType.MoveCamera;
				}
			}
        }

        private void zoomCamera_ultraButton_Click(object sender, System.EventArgs e)
        {
	        if ( selectedSpray != null || 
	             selectedParticle != null ||
	             selectedAppearanceContainer != null ||
	             selectedPolygonContainer != null ||
	             selectedBehavior != null )
        	{
				if (selectedBehavior != null)
				{
					if (visualizationMode == 1)
					{
			            toolType = ToolType.ZoomCamera;
			        }
				}
				{
			        toolType = ToolType.ZoomCamera;
				}
			}
        }

        private void new_ultraButton_Click(object sender, System.EventArgs e)
        {
            // emettitore di particelle
	        if ( selectedSpray != null )
        	{
				AddToOperationList( selectedSpray.Duplicate() );
		
                VSDSupport.Particles.SprayDataNode dataNode = new VSDSupport.Particles.SprayDataNode();
		        System.Windows.Forms.ListViewItem item;
		        
		        int index = CheckForSprayEmptySet(1);
		        
				dataNode.Name = "noname" + index;

				// Alpha
				dataNode.AlphaBlue.Min	= 255;
				dataNode.AlphaBlue.Max	= 255;

				dataNode.AlphaGreen.Min	= 255;
				dataNode.AlphaGreen.Max	= 255;

				dataNode.AlphaRed.Min	= 255;
				dataNode.AlphaRed.Max	= 255;
		
				dataNode.Amplitude.Min	= 1.0f;
				dataNode.Amplitude.Max	= 1.0f;

				dataNode.BitmapID	= 0;
				dataNode.ColorIndex	= 0;
		
				dataNode.CustomAmplitude			= 0;
				dataNode.CustomAmplitudePercentual	= 0;
				dataNode.CustomSize					= 0;
		
				dataNode.DeltaAngle.Min	= 0.0f;
				dataNode.DeltaAngle.Max	= 0.0f;

				dataNode.DirectionX	= 0.0f;
				dataNode.DirectionY	= (float)(-1.0f);
				dataNode.DirectionZ	= 0.0f;
		
				dataNode.Duration.Min	= 1000;
				dataNode.Duration.Max	= 1000;
		

				dataNode.FinalDistance	= 5.0f;

				dataNode.Glittering	= 0;
				dataNode.HaveFather	= 0;
				dataNode.MovementType	= 0;
		
				dataNode.Quantity.Min	= 1;
				dataNode.Quantity.Max	= 1;
		
				dataNode.Size.Min	= 1.0f;
				dataNode.Size.Max	= 1.0f;
		
				dataNode.StartDistanceType	= 0;
				dataNode.StartDistanceX.Min	= 0.0f;
				dataNode.StartDistanceY.Min	= 0.0f;
				dataNode.StartDistanceZ.Min	= 0.0f;
			
				dataNode.StartDistanceX.Max	= 0.0f;
				dataNode.StartDistanceY.Max	= 0.0f;
				dataNode.StartDistanceZ.Max	= 0.0f;

                selectedSpray.NodeList.Nodes.Add(dataNode);
                
		        item = new System.Windows.Forms.ListViewItem(dataNode.Name);
		        item.Text = dataNode.Name;
		        item.Checked = true;
		        sets_listView.Items.Add(item);
		        
		        projectModified = true;
	        }
	        
	        // set di appearance
	        if ( selectedAppearanceContainer != null )
	        {
				AddToOperationList( selectedAppearanceContainer.Duplicate() );
		
		        System.Windows.Forms.ListViewItem item;
		        
		        int index = CheckForAppearanceEmptySet(1);
		        string name = "noname" + index;

				selectedAppearanceContainer.AddAppearance( name , 0 , 0.0f );

		        
                item = new System.Windows.Forms.ListViewItem(name);
		        item.Text = name;
		        item.Checked = true;
		        sets_listView.Items.Add(item);
		        
		        projectModified = true;
	        }
        }

        private void delete_ultraButton_Click(object sender, System.EventArgs e)
        {
            // caso appearance
            if ( selectedAppearanceContainer != null &&
                 sets_listView.SelectedIndices.Count > 0  &&
                 VSDSupport.Messages.AskMessageBox( messages.getMessage("MsgPGEMessageBox_CancelConfirm") ,
                                                    messages.getMessage("MsgPGEMessageBox_Title") ) == System.Windows.Forms.DialogResult.Yes )
            {
				AddToOperationList( selectedAppearanceContainer.Duplicate() );

                int[] indices = new int[sets_listView.SelectedIndices.Count];
                int i, j;
                int count = sets_listView.SelectedIndices.Count;
                
                for (i = 0; i < count; i++)
                {
                    indices[i] = sets_listView.SelectedIndices[i];
                }

                for (i = 0; i < count - 1; i++)
                {
                    int min = -1;

                    for (j = i + 1; j < count; j++)
                    {
                        if (indices[j] < indices[i])
                        {
                            min = j;
                        }
                    }

                    if (min != -1)
                    {
                        int temp = indices[i];
                        indices[i] = indices[j];
                        indices[j] = temp;
                    }
                }


                for (i = count - 1; i >= 0; i--)
                {
                    sets_listView.Items.RemoveAt(indices[i]);
                    selectedAppearanceContainer.DeleteAppearance(indices[i]);
                }

                projectModified = true;
            }
            
            // caso spray
            if ( selectedSpray != null &&
                 sets_listView.SelectedIndices.Count > 0  &&
                 VSDSupport.Messages.AskMessageBox( messages.getMessage("MsgPGEMessageBox_CancelConfirm") ,
                                                    messages.getMessage("MsgPGEMessageBox_Title") ) == System.Windows.Forms.DialogResult.Yes )
            {
				AddToOperationList( selectedSpray.Duplicate() );

                int[] indices = new int[sets_listView.SelectedIndices.Count];
                int i, j;
                int count = sets_listView.SelectedIndices.Count;
                
                for (i = 0; i < count; i++)
                {
                    indices[i] = sets_listView.SelectedIndices[i];
                }

                for (i = 0; i < count - 1; i++)
                {
                    int min = -1;

                    for (j = i + 1; j < count; j++)
                    {
                        if (indices[j] < indices[i])
                        {
                            min = j;
                        }
                    }

                    if (min != -1)
                    {
                        int temp = indices[i];
                        indices[i] = indices[j];
                        indices[j] = temp;
                    }
                }


                for (i = count - 1; i >= 0; i--)
                {
                    sets_listView.Items.RemoveAt(indices[i]);
                    selectedSpray.NodeList.Nodes.RemoveAt(indices[i]);
                }

                projectModified = true;                

            }
        }

        private void duplicate_ultraButton_Click(object sender, System.EventArgs e)
        {
            // caso appearance
            if ( selectedAppearanceContainer != null )
            {
				AddToOperationList( selectedAppearanceContainer.Duplicate() );
		
		        int i, j;
				VSDSupport.Particles.ParticleAppearance tempAppearance;
		        System.Windows.Forms.ListViewItem item;
		        
		        int count = sets_listView.SelectedIndices.Count;
		        
		        for ( i = 0; i < count; i++ )
		        {
					VSDSupport.Particles.ParticleAppearance app = selectedAppearanceContainer.GetAppearance(sets_listView.SelectedIndices[i]);
					tempAppearance = app.Duplicate();
					
					bool change = true;
					
					while (change)
					{
						change = false;
						tempAppearance.Name = "Copy of " + tempAppearance.Name;
					
						for ( j = 0; j < selectedAppearanceContainer.GetAppearanceCount(); j++ )
						{
							if (selectedAppearanceContainer.GetAppearance(j).Name == tempAppearance.Name)
							{
								change = true;
								break;
							}
						}
					}
		        
		        	selectedAppearanceContainer.AddAppearance(tempAppearance);
                    item = new System.Windows.Forms.ListViewItem(tempAppearance.Name);
                    
                    item.Checked = true;
                    sets_listView.Items.Add(item);
		        }
                
                projectModified = true;
            }

            
            // caso spray
            if ( selectedSpray != null )
            {
				AddToOperationList( selectedSpray.Duplicate() );
            
		        int i, j;
		        VSDSupport.Particles.SprayDataNode node;
		        VSDSupport.Particles.SprayDataNode tempNode;
		        System.Windows.Forms.ListViewItem item;
		        
		        int count = sets_listView.SelectedIndices.Count;
		        
		        for ( i = 0; i < count; i++ )
		        {
					node = (VSDSupport.Particles.SprayDataNode)selectedSpray.NodeList.Nodes[sets_listView.SelectedIndices[i]];
					tempNode = node.Duplicate();
					
					bool change = true;
					
					while (change)
					{
						change = false;
						tempNode.Name = "Copy of " + tempNode.Name;
					
						for ( j = 0; j < selectedSpray.NodeList.Nodes.Count; j++ )
						{
							if (((VSDSupport.Particles.SprayDataNode)selectedSpray.NodeList.Nodes[j]).Name == tempNode.Name)
							{
								change = true;
								break;
							}
						}
					}
		        
		        	selectedSpray.NodeList.Nodes.Add(tempNode);
                    item = new System.Windows.Forms.ListViewItem(tempNode.Name);
                    
                    item.Checked = true;
                    sets_listView.Items.Add(item);
		        }
                
                projectModified = true;
            }
        }

        private void sets_listView_BeforeLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
        }

        private void sets_listView_AfterLabelEdit(object sender, System.Windows.Forms.LabelEditEventArgs e)
        {
	        if ( selectedSpray != null )
	        {
				AddToOperationList( selectedSpray.Duplicate() );
		
		        if (e.Label != null && e.Label.Length > 0)
		        {
			        string name = e.Label;
			        ((VSDSupport.Particles.SprayDataNode)selectedSpray.NodeList.Nodes[e.Item]).Name = name;
			        
			        projectModified = true;
			    }
	        }

	        if ( selectedAppearanceContainer != null )
	        {
				AddToOperationList( selectedAppearanceContainer.Duplicate() );
		
		        if (e.Label != null && e.Label.Length > 0)
		        {
			        string name = e.Label;
	                selectedAppearanceContainer.GetAppearance(e.Item).Name = name;
	                
	                projectModified = true;
			    }
	        }
        }

        private void sets_listView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
			if ( selectedSpray != null ||
			     selectedAppearanceContainer != null )
			{
				if (sets_listView.SelectedIndices.Count == 1)
				{
					SetPropertyGridContent(sets_listView.SelectedIndices[0]);
					selectedSetIndex = sets_listView.SelectedIndices[0];
				}
				else
				{
					SetPropertyGridContent(-1);
					selectedSetIndex = -1;
				}
			}
        }

        private void preview_pictureBox_Resize(object sender, System.EventArgs e)
        {
            if (renderer == null && particleExecuter == null)
                return;

			if ( selectedBehavior != null ) 
			{
				if (visualizationMode == 0)
				{
			        renderer.ResizeScreen();
				}
				else
				{
			        particleExecuter.ResizeScreen();
				}
			}
			else
			{
				if (selectedPolygonContainer == null)
				{
					if (particleExecuter != null)
					{
			            particleExecuter.ResizeScreen();
					}
				}
				else
				{
					renderer.ResizeScreen();
				}
			}
        }
        
        private void refresh_ultraButton_Click(object sender, System.EventArgs e)
        {
	        if ( selectedSpray != null ||
	             selectedParticle != null ||
	             selectedAppearanceContainer != null ||
	             selectedBehavior != null )
	        {
				if (selectedBehavior != null)
				{
					if (visualizationMode == 1)
					{
            	        VSDSupport.PARTICLE_EXECUTER_STATUS status = particleExecuter.GetStatus();
			            particleExecuter.Stop();
			            InitializeParticleExecuter();
			            if (status != VSDSupport.PARTICLE_EXECUTER_STATUS.PAUSE)			            
			            {
			                particleExecuter.Play();
			            }
			        }
				}
				else
				{
            	    VSDSupport.PARTICLE_EXECUTER_STATUS status = particleExecuter.GetStatus();
			        particleExecuter.Stop();
			        InitializeParticleExecuter();
			        if (status != VSDSupport.PARTICLE_EXECUTER_STATUS.PAUSE)			            
			        {
			            particleExecuter.Play();
			        }
				}
			}
        }
      
        private void ultraDockManager1_BeforePaneButtonClick(object sender, Infragistics.Win.UltraWinDock.CancelablePaneButtonEventArgs e)
        {
	        if (e.Button == Infragistics.Win.UltraWinDock.PaneButton.Close)
	        {
				if (e.Pane.Key == "library")
				{
			        ((Infragistics.Win.UltraWinToolbars.StateButtonTool)ultraToolbarsManager1.Tools["libraryPanel_MenuVoice"]).Checked = false;
				}
				
				if (e.Pane.Key == "preview")
				{
					((Infragistics.Win.UltraWinToolbars.StateButtonTool)ultraToolbarsManager1.Tools["previewPanel_MenuVoice"]).Checked = false;
				}
				
				if (e.Pane.Key == "sets")
				{
					((Infragistics.Win.UltraWinToolbars.StateButtonTool)ultraToolbarsManager1.Tools["setsPanel_MenuVoice"]).Checked = false;
				}
				
				if (e.Pane.Key == "properties")
				{
					((Infragistics.Win.UltraWinToolbars.StateButtonTool)ultraToolbarsManager1.Tools["propertiesPanel_MenuVoice"]).Checked = false;
				}
				
				if (e.Pane.Key == "testingParameters")
				{
					((Infragistics.Win.UltraWinToolbars.StateButtonTool)ultraToolbarsManager1.Tools["testingParametersPanel_MenuVoice"]).Checked = false;
				}
			}
        }

        private void selectVertex_ultraButton_Click(object sender, System.EventArgs e)
        {
			if (selectedPolygonContainer != null)
			{
				toolType = ToolType.SelectVertex;
			}
        }

        private void selectPolygon_ultraButton_Click(object sender, System.EventArgs e)
        {
			if (selectedPolygonContainer != null)
			{
				toolType = ToolType.SelectPolygon;
			}
        }

        private void moveVertex_ultraButton_Click(object sender, System.EventArgs e)
        {
			if ((selectedPolygonContainer != null) || (selectedBehavior != null))
			{
				toolType = ToolType.MoveVertex;
			}
        }

        private void createVertex_ultraButton_Click(object sender, System.EventArgs e)
        {
			if (selectedPolygonContainer != null)
			{
				toolType = ToolType.CreateVertex;
			}
        }

        private void createFace_ultraButton_Click(object sender, System.EventArgs e)
        {
			if (selectedPolygonContainer != null)
			{
				toolType = ToolType.CreatePolygon;
			}
        }
        
        private void SortArrayDesc(int[] array)
        {
			for (int i = 0; i < array.Length - 1; i++)
			{
				for (int j = i + 1; j < array.Length; j++)
				{
					if (array[i] < array[j])
					{
						int value = array[i];
						array[i] = array[j];
						array[j] = value;
					}
				}
			}
        }

        private void SortArrayAsc(int[] array)
        {
			for (int i = 0; i < array.Length - 1; i++)
			{
				for (int j = i + 1; j < array.Length; j++)
				{
					if (array[i] > array[j])
					{
						int value = array[i];
						array[i] = array[j];
						array[j] = value;
					}
				}
			}
        }

        private void deleteFace_ultraButton_Click(object sender, System.EventArgs e)
        {
	        if ( selectedPolygonContainer != null &&
	             selectedPolygon != null &&
	             selectedPolygon.Length > 0 &&
                 VSDSupport.Messages.AskMessageBox( messages.getMessage("MsgPGEMessageBox_PolygonCancelConfirm") ,
                                                    messages.getMessage("MsgPGEMessageBox_Title") ) == System.Windows.Forms.DialogResult.Yes )
	        {
				preview_timer.Enabled = false;

                SortArrayDesc(selectedPolygon);

				for (int i = 0; i < selectedPolygon.Length; i++)
				{
			        selectedPolygonContainer.DeletePolygon( selectedPolygon[i] );
				}

			    selectedPolygon = null;

				preview_timer.Enabled = true;
	        }
        }

        private void deleteVertex_ultraButton_Click(object sender, System.EventArgs e)
        {
	        if ( selectedPolygonContainer != null &&
	             selectedVertex != null &&
	             selectedVertex.Length > 0 &&
                 VSDSupport.Messages.AskMessageBox( messages.getMessage("MsgPGEMessageBox_VertexCancelConfirm") ,
                                                    messages.getMessage("MsgPGEMessageBox_Title") ) == System.Windows.Forms.DialogResult.Yes )
	        {
				preview_timer.Enabled = false;

                SortArrayDesc(selectedVertex);

				for (int i = 0; i < selectedVertex.Length; i++)
				{
			        selectedPolygonContainer.DeleteVertex( selectedVertex[i] );
				}
			    
			    selectedVertex = null;

				preview_timer.Enabled = true;
	        }
        }
        
        private void MainForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {          
	        controlPressed = false;

			if (e.Control)
			{
				controlPressed = true;
			}

			if (e.KeyData == System.Windows.Forms.Keys.Escape)
			{
				if ((selectedPolygonContainer != null) && (toolType == ToolType.CreatePolygon))
				{
			        toolType = ToolType.None;
				        createPolygonVertexesCount = 0;
				}
				if (selectedBehavior != null)
				{
			        behaviors_timeline.CursorType = VSDComponents.CursorViewType.Arrow;
				}
			}
        }

        private void MainForm_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
	        controlPressed = false;
			if (e.Control)
			{
				controlPressed = true;
			}
        }

        private void movePivot_ultraButton_Click(object sender, System.EventArgs e)
        {
            toolType = ToolType.MovePivot;
        }

        private void rotateSelectedVertex_ultraButton_Click(object sender, System.EventArgs e)
        {
            toolType = ToolType.RotateSelectedVertexes;
        }

        private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!SaveProjectIfModified())
            {
                e.Cancel = true;
                return;
            }
            
            e.Cancel = false;
        }
    }
}
