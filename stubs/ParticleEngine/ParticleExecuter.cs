// Stand-in for the native particle engine, written for this program; not the original engine.
// It only moves one dot per particle of the named spray's visible sets, drawn through a simple camera.
using System;
using System.Diagnostics;
using VSDSupport.Particles;

namespace VSDSupport
{
    public enum PARTICLE_EXECUTER_STATUS
    {
        STOP,
        PLAY,
        PAUSE
    }
}

namespace VSDSupport.ParticleEngine
{
    public class ParticleExecuter
    {
        // Drawing units per unit of a set's FinalDistance (one grid cell).
        private const float DistanceScale = 20f;

        private Renderer screen = new Renderer();
        private ParticleLibrary library;
        private string sprayName;
        private bool[] visibleSets;
        private uint[] palette = { 0xFFFFFF, 0xFFFFFF, 0xFFFFFF, 0xFFFFFF, 0xFFFFFF, 0xFFFFFF, 0xFFFFFF, 0xFFFFFF };
        private PARTICLE_EXECUTER_STATUS status = PARTICLE_EXECUTER_STATUS.STOP;
        private Stopwatch clock = new Stopwatch();
        private long time;
        private float cameraX, cameraY, cameraZ, cameraRX, cameraRY, cameraRZ;

        public void InitLibrary(ParticleLibrary library, string sprayName, string appearanceName, string meshName, string behaviorName, int activationTime, int[] importers, float resizeFactor, bool[] visibleSets)
        {
            this.library = library;
            this.sprayName = sprayName;
            this.visibleSets = visibleSets;
        }

        public unsafe void InitRender(void* hwnd)
        {
            screen.InitRender(hwnd);
        }

        public void LoadTextures()
        {
        }

        public void ResizeScreen()
        {
            screen.ResizeScreen();
        }

        public void SetColor(int index, int red, int green, int blue)
        {
            palette[index] = (uint)((red << 16) | (green << 8) | blue);
        }

        public void SetTestingHeight(int height)
        {
        }

        public void SetTestingTailLength(int tailLength)
        {
        }

        public void SetTestingDuration(int duration)
        {
        }

        public void Play()
        {
            status = PARTICLE_EXECUTER_STATUS.PLAY;
            clock.Start();
        }

        public void Pause()
        {
            if (status == PARTICLE_EXECUTER_STATUS.PLAY)
            {
                status = PARTICLE_EXECUTER_STATUS.PAUSE;
                clock.Stop();
            }
        }

        public void Stop()
        {
            status = PARTICLE_EXECUTER_STATUS.STOP;
            ResetParticles();
        }

        public PARTICLE_EXECUTER_STATUS GetStatus()
        {
            return status;
        }

        public void ResetParticles()
        {
            time = 0;
            if (status == PARTICLE_EXECUTER_STATUS.PLAY)
                clock.Restart();
            else
                clock.Reset();
        }

        public void ResetCamera()
        {
            cameraX = cameraY = cameraRY = cameraRZ = 0f;
            cameraZ = -500f;
            cameraRX = 30f;
        }

        public void MoveCamera(float x, float y, float z)
        {
            cameraX += x;
            cameraY += y;
            cameraZ += z;
        }

        public void RotateCamera(float rx, float ry, float rz)
        {
            cameraRX += rx;
            cameraRY += ry;
            cameraRZ += rz;
        }

        public void UpdateParticles()
        {
            if (status == PARTICLE_EXECUTER_STATUS.PLAY)
                time = clock.ElapsedMilliseconds;
        }

        /// <summary>
        /// Clears the frame and draws the ground grid (y = 0, 20-unit cells from -200 to 200).
        /// </summary>
        public void ShowGrid()
        {
            screen.ClearScreen();
            for (int a = -200; a <= 200; a += 20)
                for (int b = -200; b < 200; b += 20)
                {
                    DrawLine3D(a, 0, b, a, 0, b + 20);
                    DrawLine3D(b, 0, a, b + 20, 0, a);
                }
        }

        /// <summary>
        /// Draws the particles and shows the frame. Particle k of a set of n leaves the origin
        /// k/n of the set's duration late and loops, so the dots form a stream along the direction.
        /// </summary>
        public void RenderParticles()
        {
            Spray spray = (library == null) ? null : library.get_Spray(sprayName);
            if (spray != null && status != PARTICLE_EXECUTER_STATUS.STOP)
            {
                for (int i = 0; i < spray.NodeList.Nodes.Count; i++)
                {
                    if (visibleSets != null && i < visibleSets.Length && !visibleSets[i])
                        continue;
                    SprayDataNode node = (SprayDataNode)spray.NodeList.Nodes[i];
                    float length = (float)Math.Sqrt(node.DirectionX * node.DirectionX + node.DirectionY * node.DirectionY + node.DirectionZ * node.DirectionZ);
                    float scale = (length > 0) ? node.FinalDistance * DistanceScale / length : 0f;
                    int duration = Math.Max(1, node.Duration.Max);
                    int quantity = node.Quantity.Max;
                    for (int k = 0; k < quantity; k++)
                    {
                        float f = ((time + (long)k * duration / quantity) % duration) / (float)duration;
                        int sx, sy;
                        if (Project(node.DirectionX * scale * f, node.DirectionY * scale * f, node.DirectionZ * scale * f, out sx, out sy))
                            screen.DrawBar(sx - 1, sy - 1, sx + 1, sy + 1, palette[node.ColorIndex & 7]);
                    }
                }
            }
            screen.ShowScreen();
        }

        private void DrawLine3D(float x1, float y1, float z1, float x2, float y2, float z2)
        {
            int sx1, sy1, sx2, sy2;
            if (Project(x1, y1, z1, out sx1, out sy1) && Project(x2, y2, z2, out sx2, out sy2))
                screen.DrawLine(sx1, sy1, sx2, sy2, 0x808080);
        }

        /// <summary>
        /// Same camera as MainForm's own views: rotate by minus the camera angles (X, Y, Z),
        /// translate by minus its position, project with focal factor 200 around the box centre.
        /// </summary>
        private bool Project(float x, float y, float z, out int sx, out int sy)
        {
            Rotate(ref z, ref y, -cameraRX);
            Rotate(ref x, ref z, -cameraRY);
            Rotate(ref x, ref y, -cameraRZ);
            x -= cameraX;
            y -= cameraY;
            z -= cameraZ;
            sx = screen.Width / 2 + (int)(x * 200 / z);
            sy = screen.Height / 2 - (int)(y * 200 / z);
            return z > 1;
        }

        private static void Rotate(ref float a, ref float b, float angle)
        {
            float cs = (float)Math.Cos(angle * Math.PI / 180);
            float sn = (float)Math.Sin(angle * Math.PI / 180);
            float na = a * cs + b * sn;
            b = b * cs - a * sn;
            a = na;
        }
    }
}
