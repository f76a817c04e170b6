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
							
									cue.Modifiers[5].WriteFloat( 0, cue.Modifiers[5].ReadFloat(0) + newOffset / 10.0f);
									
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
							
									cue.Modifiers[5].WriteFloat( 4, cue.Modifiers[5].ReadFloat(4) + newOffset / 10.0f);
									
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
							
									cue.Modifiers[5].WriteFloat( 8, cue.Modifiers[5].ReadFloat(8) + newOffset / 10.0f);
									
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
				dataNode.DirectionY	= -1.0f;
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
                    int min = i;

                    for (j = i + 1; j < count; j++)
                    {
                        if (indices[j] < indices[min])
                        {
                            min = j;
                        }
                    }

                    if (min != i)
                    {
                        int temp = indices[i];
                        indices[i] = indices[min];
                        indices[min] = temp;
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
                    int min = i;

                    for (j = i + 1; j < count; j++)
                    {
                        if (indices[j] < indices[min])
                        {
                            min = j;
                        }
                    }

                    if (min != i)
                    {
                        int temp = indices[i];
                        indices[i] = indices[min];
                        indices[min] = temp;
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
					node = selectedSpray.NodeList.Nodes[sets_listView.SelectedIndices[i]];
					tempNode = node.Duplicate();
					
					bool change = true;
					
					while (change)
					{
						change = false;
						tempNode.Name = "Copy of " + tempNode.Name;
					
						for ( j = 0; j < selectedSpray.NodeList.Nodes.Count; j++ )
						{
							if (selectedSpray.NodeList.Nodes[j].Name == tempNode.Name)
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
			        selectedSpray.NodeList.Nodes[e.Item].Name = e.Label;
			        
			        projectModified = true;
			    }
	        }

	        if ( selectedAppearanceContainer != null )
	        {
				AddToOperationList( selectedAppearanceContainer.Duplicate() );
		
		        if (e.Label != null && e.Label.Length > 0)
		        {
	                selectedAppearanceContainer.GetAppearance(e.Item).Name = e.Label;
	                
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
    		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ultraToolbarsManager1 = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._MainForm_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.ultraDockManager1 = new Infragistics.Win.UltraWinDock.UltraDockManager(this.components);
			this.windowDockingArea1 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.windowDockingArea2 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.windowDockingArea3 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.windowDockingArea6 = new Infragistics.Win.UltraWinDock.WindowDockingArea();
			this.dockableWindow1 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.dockableWindow3 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.dockableWindow4 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.dockableWindow5 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.dockableWindow7 = new Infragistics.Win.UltraWinDock.DockableWindow();
			this.library_panel = new System.Windows.Forms.Panel();
			this.library_ultraTree = new Infragistics.Win.UltraWinTree.UltraTree();
			this.library_contextMenu = new System.Windows.Forms.ContextMenu();
			this.addNew_menuItem = new System.Windows.Forms.MenuItem();
			this.delete_menuItem = new System.Windows.Forms.MenuItem();
			this.duplicate_menuItem = new System.Windows.Forms.MenuItem();
			this.importItem_menuItem = new System.Windows.Forms.MenuItem();
			this.exportItem_menuItem = new System.Windows.Forms.MenuItem();
			this.import3DS_menuItem = new System.Windows.Forms.MenuItem();
			this.preview_panel = new System.Windows.Forms.Panel();
			this.preview_pictureBox = new System.Windows.Forms.PictureBox();
			this.play_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.pause_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.stop_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.refresh_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.rotateCamera_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.moveCamera_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.zoomCamera_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.selectVertex_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.selectPolygon_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.createVertex_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.createFace_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.moveVertex_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.deleteVertex_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.deleteFace_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.movePivot_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.rotateSelectedVertex_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.visualizationMode_comboBox = new System.Windows.Forms.ComboBox();
			this.preview_timer = new System.Windows.Forms.Timer(this.components);
			this.sets_panel = new System.Windows.Forms.Panel();
			this.sets_listView = new System.Windows.Forms.ListView();
			this.new_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.delete_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.duplicate_ultraButton = new Infragistics.Win.Misc.UltraButton();
			this.properties_panel = new System.Windows.Forms.Panel();
			this.objectName1_ultraLabel = new Infragistics.Win.Misc.UltraLabel();
			this.objectName1_ultraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.objectName2_ultraLabel = new Infragistics.Win.Misc.UltraLabel();
			this.objectName2_ultraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this.properties_vsdPropertyGrid = new VSDComponents.VSDPropertyGrid();
			this.behaviors_timeline = new VSDComponents.Timeline();
			this.behavior_contextMenu = new System.Windows.Forms.ContextMenu();
			this.addCue_menuItem = new System.Windows.Forms.MenuItem();
			this.deleteCues_menuItem = new System.Windows.Forms.MenuItem();
			this.behaviorCue_contextMenu = new System.Windows.Forms.ContextMenu();
			this.addModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.deleteModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.addColorModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.addColorIndexModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.addSizeModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.addGravityModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.addSprayModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.addMovementModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.addCueTimeModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.addVectorBaseModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.addCoreLightModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.addGlowModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.deleteColorModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.deleteColorIndexModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.deleteSizeModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.deleteGravityModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.deleteSprayModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.deleteMovementModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.deleteCueTimeModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.deleteVectorBaseModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.deleteCoreLightModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.deleteGlowModifier_menuItem = new System.Windows.Forms.MenuItem();
			this.testingParameters_vsdPropertyGrid = new VSDComponents.VSDPropertyGrid();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.sentinel_timer = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.preview_pictureBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.objectName1_ultraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.objectName2_ultraTextEditor)).BeginInit();
			this.SuspendLayout();
			//
			// ultraToolbarsManager1
			//
			this._MainForm_Toolbars_Dock_Area_Top.Dock = System.Windows.Forms.DockStyle.Top;
			this._MainForm_Toolbars_Dock_Area_Top.ToolbarsManager = this.ultraToolbarsManager1;
			this.ultraToolbarsManager1.ToolClick += new Infragistics.Win.UltraWinToolbars.ToolClickEventHandler(this.ultraToolbarsManager1_ToolClick);
			//
			// library_contextMenu
			//
			this.library_contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.addNew_menuItem, this.delete_menuItem, this.duplicate_menuItem, this.importItem_menuItem, this.exportItem_menuItem, this.import3DS_menuItem});
			this.addNew_menuItem.Text = "Add new";
			this.addNew_menuItem.Click += new System.EventHandler(this.addNew_menuItem_Click);
			this.delete_menuItem.Text = "Delete";
			this.delete_menuItem.Click += new System.EventHandler(this.delete_menuItem_Click);
			this.duplicate_menuItem.Text = "Duplicate";
			this.duplicate_menuItem.Click += new System.EventHandler(this.duplicate_menuItem_Click);
			this.importItem_menuItem.Text = "Import item...";
			this.importItem_menuItem.Click += new System.EventHandler(this.importItem_Click);
			this.exportItem_menuItem.Text = "Export item...";
			this.exportItem_menuItem.Click += new System.EventHandler(this.exportItem_Click);
			this.import3DS_menuItem.Text = "Import 3DS...";
			this.import3DS_menuItem.Click += new System.EventHandler(this.import3DS_menuItem_Click);
			//
			// library_ultraTree
			//
			this.library_ultraTree.ContextMenu = this.library_contextMenu;
			this.library_ultraTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.library_ultraTree.BeforeLabelEdit += new Infragistics.Win.UltraWinTree.BeforeNodeChangedEventHandler(this.library_ultraTree_BeforeLabelEdit);
			this.library_ultraTree.AfterLabelEdit += new Infragistics.Win.UltraWinTree.AfterNodeChangedEventHandler(this.library_ultraTree_AfterLabelEdit);
			this.library_ultraTree.BeforeDelete += new Infragistics.Win.UltraWinTree.BeforeNodesDeletedEventHandler(this.library_ultraTree_BeforeDelete);
			this.library_ultraTree.AfterDelete += new System.EventHandler(this.library_ultraTree_AfterDelete);
			this.library_ultraTree.DoubleClick += new System.EventHandler(this.library_ultraTree_DoubleClick);
			this.library_panel.Controls.Add(this.library_ultraTree);
			//
			// preview_panel: the tool buttons above the preview box
			//
			Infragistics.Win.Misc.UltraButton[] previewButtons = new Infragistics.Win.Misc.UltraButton[] {
				this.play_ultraButton, this.pause_ultraButton, this.stop_ultraButton, this.refresh_ultraButton,
				this.rotateCamera_ultraButton, this.moveCamera_ultraButton, this.zoomCamera_ultraButton,
				this.selectVertex_ultraButton, this.selectPolygon_ultraButton, this.createVertex_ultraButton, this.createFace_ultraButton,
				this.moveVertex_ultraButton, this.deleteVertex_ultraButton, this.deleteFace_ultraButton, this.movePivot_ultraButton, this.rotateSelectedVertex_ultraButton};
			for (int i = 0; i < previewButtons.Length; i++)
			{
				previewButtons[i].Location = new System.Drawing.Point(2 + 28 * i, 2);
				previewButtons[i].Size = new System.Drawing.Size(26, 26);
				this.preview_panel.Controls.Add(previewButtons[i]);
			}
			this.play_ultraButton.Click += new System.EventHandler(this.play_ultraButton_Click);
			this.pause_ultraButton.Click += new System.EventHandler(this.pause_ultraButton_Click);
			this.stop_ultraButton.Click += new System.EventHandler(this.stop_ultraButton_Click);
			this.refresh_ultraButton.Click += new System.EventHandler(this.refresh_ultraButton_Click);
			this.rotateCamera_ultraButton.Click += new System.EventHandler(this.rotateCamera_ultraButton_Click);
			this.moveCamera_ultraButton.Click += new System.EventHandler(this.moveCamera_ultraButton_Click);
			this.zoomCamera_ultraButton.Click += new System.EventHandler(this.zoomCamera_ultraButton_Click);
			this.selectVertex_ultraButton.Click += new System.EventHandler(this.selectVertex_ultraButton_Click);
			this.selectPolygon_ultraButton.Click += new System.EventHandler(this.selectPolygon_ultraButton_Click);
			this.createVertex_ultraButton.Click += new System.EventHandler(this.createVertex_ultraButton_Click);
			this.createFace_ultraButton.Click += new System.EventHandler(this.createFace_ultraButton_Click);
			this.moveVertex_ultraButton.Click += new System.EventHandler(this.moveVertex_ultraButton_Click);
			this.deleteVertex_ultraButton.Click += new System.EventHandler(this.deleteVertex_ultraButton_Click);
			this.deleteFace_ultraButton.Click += new System.EventHandler(this.deleteFace_ultraButton_Click);
			this.movePivot_ultraButton.Click += new System.EventHandler(this.movePivot_ultraButton_Click);
			this.rotateSelectedVertex_ultraButton.Click += new System.EventHandler(this.rotateSelectedVertex_ultraButton_Click);
			//
			// visualizationMode_comboBox: 0 the behavior path view, 1 the particles
			//
			this.visualizationMode_comboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.visualizationMode_comboBox.Items.AddRange(new object[] { "Behavior path", "Particles" });
			this.visualizationMode_comboBox.Location = new System.Drawing.Point(4 + 28 * previewButtons.Length, 4);
			this.visualizationMode_comboBox.Size = new System.Drawing.Size(110, 21);
			this.visualizationMode_comboBox.SelectedIndex = 0;
			this.visualizationMode_comboBox.SelectedIndexChanged += new System.EventHandler(this.visualizationMode_comboBox_SelectedIndexChanged);
			//
			// preview_pictureBox
			//
			this.preview_panel.Size = new System.Drawing.Size(600, 460);
			this.preview_pictureBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.preview_pictureBox.Location = new System.Drawing.Point(0, 30);
			this.preview_pictureBox.Size = new System.Drawing.Size(600, 430);
			this.preview_pictureBox.MouseDown += new System.Windows.Forms.MouseEventHandler(this.preview_pictureBox_MouseDown);
			this.preview_pictureBox.MouseMove += new System.Windows.Forms.MouseEventHandler(this.preview_pictureBox_MouseMove);
			this.preview_pictureBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this.preview_pictureBox_MouseUp);
			this.preview_pictureBox.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.preview_pictureBox_MouseWheel);
			this.preview_pictureBox.Resize += new System.EventHandler(this.preview_pictureBox_Resize);
			this.preview_panel.Controls.Add(this.visualizationMode_comboBox);
			this.preview_panel.Controls.Add(this.preview_pictureBox);
			this.preview_timer.Interval = 40;
			this.preview_timer.Tick += new System.EventHandler(this.preview_timer_Tick);
			//
			// sets_panel
			//
			this.sets_panel.Size = new System.Drawing.Size(250, 200);
			this.new_ultraButton.Location = new System.Drawing.Point(2, 2);
			this.new_ultraButton.Size = new System.Drawing.Size(76, 24);
			this.new_ultraButton.Click += new System.EventHandler(this.new_ultraButton_Click);
			this.delete_ultraButton.Location = new System.Drawing.Point(82, 2);
			this.delete_ultraButton.Size = new System.Drawing.Size(76, 24);
			this.delete_ultraButton.Click += new System.EventHandler(this.delete_ultraButton_Click);
			this.duplicate_ultraButton.Location = new System.Drawing.Point(162, 2);
			this.duplicate_ultraButton.Size = new System.Drawing.Size(76, 24);
			this.duplicate_ultraButton.Click += new System.EventHandler(this.duplicate_ultraButton_Click);
			this.sets_listView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.sets_listView.CheckBoxes = true;
			this.sets_listView.HideSelection = false;
			this.sets_listView.LabelEdit = true;
			this.sets_listView.Location = new System.Drawing.Point(0, 30);
			this.sets_listView.MultiSelect = false;
			this.sets_listView.Size = new System.Drawing.Size(250, 170);
			this.sets_listView.View = System.Windows.Forms.View.List;
			this.sets_listView.BeforeLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.sets_listView_BeforeLabelEdit);
			this.sets_listView.AfterLabelEdit += new System.Windows.Forms.LabelEditEventHandler(this.sets_listView_AfterLabelEdit);
			this.sets_listView.SelectedIndexChanged += new System.EventHandler(this.sets_listView_SelectedIndexChanged);
			this.sets_panel.Controls.Add(this.new_ultraButton);
			this.sets_panel.Controls.Add(this.delete_ultraButton);
			this.sets_panel.Controls.Add(this.duplicate_ultraButton);
			this.sets_panel.Controls.Add(this.sets_listView);
			//
			// behavior_contextMenu: cues on the timeline
			//
			this.behavior_contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.addCue_menuItem, this.deleteCues_menuItem });
			this.addCue_menuItem.Click += new System.EventHandler(this.addCue_menuItem_Click);
			this.deleteCues_menuItem.Click += new System.EventHandler(this.deleteCues_menuItem_Click);
			//
			// behaviorCue_contextMenu: modifiers of the selected cue
			//
			this.behaviorCue_contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.addModifier_menuItem, this.deleteModifier_menuItem });
			this.addModifier_menuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.addColorModifier_menuItem, this.addColorIndexModifier_menuItem, this.addSizeModifier_menuItem, this.addGravityModifier_menuItem,
				this.addSprayModifier_menuItem, this.addMovementModifier_menuItem, this.addCueTimeModifier_menuItem, this.addVectorBaseModifier_menuItem,
				this.addCoreLightModifier_menuItem, this.addGlowModifier_menuItem,
				new System.Windows.Forms.MenuItem("Advanced movement", new System.EventHandler(this.addAdvancedMovementModifier_menuItem_Click)),
				new System.Windows.Forms.MenuItem("Smoke", new System.EventHandler(this.addSmokeModifier_menuItem_Click))});
			this.deleteModifier_menuItem.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
				this.deleteColorModifier_menuItem, this.deleteColorIndexModifier_menuItem, this.deleteSizeModifier_menuItem, this.deleteGravityModifier_menuItem,
				this.deleteSprayModifier_menuItem, this.deleteMovementModifier_menuItem, this.deleteCueTimeModifier_menuItem, this.deleteVectorBaseModifier_menuItem,
				this.deleteCoreLightModifier_menuItem, this.deleteGlowModifier_menuItem,
				new System.Windows.Forms.MenuItem("Advanced movement", new System.EventHandler(this.deleteAdvancedMovementModifier_menuItem_Click)),
				new System.Windows.Forms.MenuItem("Smoke", new System.EventHandler(this.deleteSmokeModifier_menuItem_Click))});
			this.addColorModifier_menuItem.Click += new System.EventHandler(this.addColorModifier_menuItem_Click);
			this.addColorIndexModifier_menuItem.Click += new System.EventHandler(this.addColorIndexModifier_menuItem_Click);
			this.addSizeModifier_menuItem.Click += new System.EventHandler(this.addSizeModifier_menuItem_Click);
			this.addGravityModifier_menuItem.Click += new System.EventHandler(this.addGravityModifier_menuItem_Click);
			this.addSprayModifier_menuItem.Click += new System.EventHandler(this.addSprayModifier_menuItem_Click);
			this.addMovementModifier_menuItem.Click += new System.EventHandler(this.addMovementModifier_menuItem_Click);
			this.addCueTimeModifier_menuItem.Click += new System.EventHandler(this.addCueTimeModifier_menuItem_Click);
			this.addVectorBaseModifier_menuItem.Click += new System.EventHandler(this.addVectorBaseModifier_menuItem_Click);
			this.addCoreLightModifier_menuItem.Text = "Core light";
			this.addCoreLightModifier_menuItem.Click += new System.EventHandler(this.addCoreLightModifier_menuItem_Click);
			this.addGlowModifier_menuItem.Text = "Glow";
			this.addGlowModifier_menuItem.Click += new System.EventHandler(this.addGlowModifier_menuItem_Click);
			this.deleteColorModifier_menuItem.Click += new System.EventHandler(this.deleteColorModifier_menuItem_Click);
			this.deleteColorIndexModifier_menuItem.Click += new System.EventHandler(this.deleteColorIndexModifier_menuItem_Click);
			this.deleteSizeModifier_menuItem.Click += new System.EventHandler(this.deleteSizeModifier_menuItem_Click);
			this.deleteGravityModifier_menuItem.Click += new System.EventHandler(this.deleteGravityModifier_menuItem_Click);
			this.deleteSprayModifier_menuItem.Click += new System.EventHandler(this.deleteSprayModifier_menuItem_Click);
			this.deleteMovementModifier_menuItem.Click += new System.EventHandler(this.deleteMovementModifier_menuItem_Click);
			this.deleteCueTimeModifier_menuItem.Click += new System.EventHandler(this.deleteCueTimeModifier_menuItem_Click);
			this.deleteVectorBaseModifier_menuItem.Click += new System.EventHandler(this.deleteVectorBaseModifier_menuItem_Click);
			this.deleteCoreLightModifier_menuItem.Text = "Core light";
			this.deleteCoreLightModifier_menuItem.Click += new System.EventHandler(this.deleteCoreLightModifier_menuItem_Click);
			this.deleteGlowModifier_menuItem.Text = "Glow";
			this.deleteGlowModifier_menuItem.Click += new System.EventHandler(this.deleteGlowModifier_menuItem_Click);
			//
			// properties_panel
			//
			this.properties_panel.Size = new System.Drawing.Size(300, 500);
			this.objectName1_ultraLabel.Location = new System.Drawing.Point(4, 6);
			this.objectName1_ultraLabel.Size = new System.Drawing.Size(60, 16);
			this.objectName1_ultraTextEditor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.objectName1_ultraTextEditor.Location = new System.Drawing.Point(66, 4);
			this.objectName1_ultraTextEditor.ReadOnly = true;
			this.objectName1_ultraTextEditor.Size = new System.Drawing.Size(230, 21);
			this.objectName2_ultraLabel.Location = new System.Drawing.Point(4, 30);
			this.objectName2_ultraLabel.Size = new System.Drawing.Size(60, 16);
			this.objectName2_ultraTextEditor.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.objectName2_ultraTextEditor.Location = new System.Drawing.Point(66, 28);
			this.objectName2_ultraTextEditor.ReadOnly = true;
			this.objectName2_ultraTextEditor.Size = new System.Drawing.Size(230, 21);
			this.properties_vsdPropertyGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.properties_vsdPropertyGrid.Location = new System.Drawing.Point(0, 54);
			this.properties_vsdPropertyGrid.Size = new System.Drawing.Size(300, 366);
			this.properties_vsdPropertyGrid.OnValueChanged += new VSDComponents.VSDPropertyValueChangedEventHandler(this.properties_vsdPropertyGrid_OnValueChanged);
			this.behaviors_timeline.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.behaviors_timeline.ContextMenu = this.behavior_contextMenu;
			this.behaviors_timeline.Location = new System.Drawing.Point(0, 420);
			this.behaviors_timeline.Size = new System.Drawing.Size(300, 80);
			this.behaviors_timeline.MouseDown += new System.Windows.Forms.MouseEventHandler(this.behaviors_timeline_MouseDown);
			this.behaviors_timeline.MouseUp += new System.Windows.Forms.MouseEventHandler(this.behaviors_timeline_MouseUp);
			this.properties_panel.Controls.Add(this.objectName1_ultraLabel);
			this.properties_panel.Controls.Add(this.objectName1_ultraTextEditor);
			this.properties_panel.Controls.Add(this.objectName2_ultraLabel);
			this.properties_panel.Controls.Add(this.objectName2_ultraTextEditor);
			this.properties_panel.Controls.Add(this.properties_vsdPropertyGrid);
			this.properties_panel.Controls.Add(this.behaviors_timeline);
			//
			// testingParameters_vsdPropertyGrid
			//
			this.testingParameters_vsdPropertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			//
			// ultraDockManager1: the five panes and the windows that hold them
			//
			Infragistics.Win.UltraWinDock.DockableControlPane libraryPane = new Infragistics.Win.UltraWinDock.DockableControlPane("library", "Library", this.library_panel);
			Infragistics.Win.UltraWinDock.DockableControlPane previewPane = new Infragistics.Win.UltraWinDock.DockableControlPane("preview", "Preview", this.preview_panel);
			Infragistics.Win.UltraWinDock.DockableControlPane setsPane = new Infragistics.Win.UltraWinDock.DockableControlPane("sets", "Sets", this.sets_panel);
			Infragistics.Win.UltraWinDock.DockableControlPane propertiesPane = new Infragistics.Win.UltraWinDock.DockableControlPane("properties", "Properties", this.properties_panel);
			Infragistics.Win.UltraWinDock.DockableControlPane testingParametersPane = new Infragistics.Win.UltraWinDock.DockableControlPane("testingParameters", "Testing parameters", this.testingParameters_vsdPropertyGrid);
			this.ultraDockManager1.ControlPanes.Add(libraryPane);
			this.ultraDockManager1.ControlPanes.Add(previewPane);
			this.ultraDockManager1.ControlPanes.Add(setsPane);
			this.ultraDockManager1.ControlPanes.Add(propertiesPane);
			this.ultraDockManager1.ControlPanes.Add(testingParametersPane);
			this.ultraDockManager1.BeforePaneButtonClick += new Infragistics.Win.UltraWinDock.CancelablePaneButtonEventHandler(this.ultraDockManager1_BeforePaneButtonClick);
			this.dockableWindow1.Pane = libraryPane;
			this.dockableWindow1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.windowDockingArea1.Dock = System.Windows.Forms.DockStyle.Left;
			this.windowDockingArea1.Size = new System.Drawing.Size(230, 600);
			this.windowDockingArea1.Controls.Add(this.dockableWindow1);
			this.dockableWindow4.Pane = propertiesPane;
			this.dockableWindow4.Dock = System.Windows.Forms.DockStyle.Fill;
			this.windowDockingArea2.Dock = System.Windows.Forms.DockStyle.Right;
			this.windowDockingArea2.Size = new System.Drawing.Size(320, 600);
			this.windowDockingArea2.Controls.Add(this.dockableWindow4);
			this.dockableWindow5.Pane = testingParametersPane;
			this.dockableWindow5.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dockableWindow3.Pane = setsPane;
			this.dockableWindow3.Dock = System.Windows.Forms.DockStyle.Left;
			this.dockableWindow3.Size = new System.Drawing.Size(260, 200);
			this.windowDockingArea3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.windowDockingArea3.Size = new System.Drawing.Size(600, 200);
			this.windowDockingArea3.Controls.Add(this.dockableWindow5);
			this.windowDockingArea3.Controls.Add(this.dockableWindow3);
			this.dockableWindow7.Pane = previewPane;
			this.dockableWindow7.Dock = System.Windows.Forms.DockStyle.Fill;
			this.windowDockingArea6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.windowDockingArea6.Controls.Add(this.dockableWindow7);
			//
			// sentinel_timer
			//
			this.sentinel_timer.Interval = 10000;
			this.sentinel_timer.Tick += new System.EventHandler(this.sentinel_timer_Tick);
			//
			// MainForm
			//
			this.ClientSize = new System.Drawing.Size(1100, 760);
			this.Controls.Add(this.windowDockingArea6);
			this.Controls.Add(this.windowDockingArea3);
			this.Controls.Add(this.windowDockingArea2);
			this.Controls.Add(this.windowDockingArea1);
			this.Controls.Add(this._MainForm_Toolbars_Dock_Area_Top);
			this.KeyPreview = true;
			this.Text = "Particle Generator";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyDown);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.MainForm_KeyUp);
			((System.ComponentModel.ISupportInitialize)(this.preview_pictureBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.objectName1_ultraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.objectName2_ultraTextEditor)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
    }
}
