/*
 * Shows a 3D model in an OpenTK GLControl placed inside a Windows Forms parent, over a green
 * ground plane with S, N, L and O markers, using the fixed-function OpenGL pipeline.
 * InitializeGLControl creates the control and wires its events. When the control fires Load, the
 * handler picks a loader from the path, loads the mesh and recenters its vertices. Paint then
 * redraws everything each time the control is invalidated. Mouse handlers change the shared camera
 * fields (zoom, rotation, pan) and invalidate, while AtualizarAngulos lets outside code set the
 * model's own orientation. At most one loader field is set, and Paint draws from whichever is
 * non-null.
 */
using LanveVio.Models;
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace LanveVio.Services
{
    public class Visualizador3DService
    {
        /// <summary>
        /// Created by InitializeGLControl. AtualizarAngulos and every handler use it, so
        /// InitializeGLControl must run before any of them.
        /// </summary>
        private GLControl glControl;
        /// <summary>
        /// At most one of these four loaders is assigned, by GlControl_Load, according to the path.
        /// Paint tests them in this same order to choose how to draw.
        /// </summary>
        private OBJLoader objLoader = null;
        private STLLoader stlLoader = null;
        private WRLLoader wrlLoader = null;
        private PLYLoader plyLoader = null;
        /// <summary>
        /// Scales the frustum's half-extents at the near plane (distance 1). Smaller values narrow
        /// the view and make the scene look larger. Only the mouse wheel changes it.
        /// </summary>
        private float zoom = 1f;
        /// <summary>
        /// Depth the scene is pushed along negative Z in Paint. With near plane 1 and far plane
        /// 100, geometry must end up between those depths to be visible.
        /// </summary>
        private float cameraDistance = 5.0f;
        /// <summary>
        /// Camera rotation in degrees from left-button drags. It applies to the ground, the letters
        /// and the model alike.
        /// </summary>
        private float rotationX = 0f;
        private float rotationY = 0f;
        private bool isDragging = false;
        /// <summary>
        /// Pan offset in scene units from middle-button drags.
        /// </summary>
        private float positionX = 0f;
        private float positionY = 0f;
        private bool isMiddleButtonDragging = false;
        /// <summary>
        /// Reference point of the active drag. Each move computes its delta from it and then
        /// replaces it.
        /// </summary>
        private Point lastMousePosition;
        /// <summary>
        /// Model orientation in degrees set by AtualizarAngulos. Paint applies it only to the
        /// model, after the ground and letters are drawn.
        /// </summary>
        private double AnguloX { get; set; }
        private double AnguloY { get; set; }
        private double AnguloZ { get; set; }
        /// <summary>
        /// Stored by InitializeGLControl and read when the control's Load event fires.
        /// </summary>
        private string Path3D { get; set; }
        public void AtualizarAngulos(double X, double Y, double Z, double Tolerance = 1)
        {
            // Returns without redrawing unless at least one axis moved by more than Tolerance.
            // Example: with stored (10, 0, 0) and Tolerance 1, a new (10.8, 0, 0) is ignored and
            // the stored value kept, while (11.5, 0, 0) replaces all three angles. A difference of
            // exactly 1 is also ignored because the test is strict.
            if (!(Math.Abs(this.AnguloX - X) > Tolerance) && !(Math.Abs(this.AnguloY - Y) > Tolerance) && !(Math.Abs(this.AnguloZ - Z) > Tolerance))
                return;

            this.AnguloX = X;
            this.AnguloY = Y;
            this.AnguloZ = Z;
            // Invalidate queues a Paint, which draws with the new angles.
            this.glControl.Invalidate();
            this.glControl.SwapBuffers();
        }
        public void InitializeGLControl(Control controlePai, string path)
        {
            // The Load handler reads Path3D to choose and run a loader, so the path is stored
            // before the control is created and added.
            Path3D = path;
            glControl = new GLControl();
            glControl.Dock = DockStyle.Fill;
            glControl.Paint += GlControl_Paint;
            glControl.Resize += GlControl_Resize;
            glControl.Load += GlControl_Load;
            glControl.Visible = true;
            glControl.BorderStyle = BorderStyle.None;
            controlePai.Controls.Add(glControl);

            GL.Enable(EnableCap.DepthTest);
            glControl.MouseWheel += GlControl_MouseWheel;
            glControl.MouseDown += GlControl_MouseDown;
            glControl.MouseUp += GlControl_MouseUp;
            glControl.MouseMove += GlControl_MouseMove;
        }

        private void GlControl_Load(object sender, EventArgs e)
        {
            // DrawText fills its letter bitmaps with this same color.
            GL.ClearColor(Color.SkyBlue);
            GL.Enable(EnableCap.DepthTest);

            // Initial projection assumes a square view. Resize and the mouse wheel rebuild it
            // using the control's aspect ratio.
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            GL.Frustum(-1.0 * zoom, 1.0 * zoom, -1.0 * zoom, 1.0 * zoom, 1.0, 100.0);

            List<float> vertices = new List<float>();
            // The loader is chosen by substring, not by the file's final extension, tested in this
            // order: a path containing both ".obj" and ".stl" is handled as OBJ. If none matches,
            // no loader is set and Paint draws only the ground and letters.
            if (Path3D.Contains(".obj"))
            {
                objLoader = new OBJLoader();
                objLoader.Load(Path3D, scaleFactor: 2.0f); // Aumentando a escala
                vertices = objLoader.Vertices;
            }
            else if (Path3D.Contains(".stl"))
            {

                stlLoader = new STLLoader();
                // STL coordinates are scaled to 0.005 of their size, OBJ uses 2.0, and the WRL and
                // PLY loaders keep their own defaults.
                stlLoader.ScaleFactor = 0.005f;
                stlLoader.Load(Path3D);
                vertices = stlLoader.Vertices;
            }
            else if (Path3D.Contains(".wrl"))
            {
                wrlLoader = new WRLLoader();
                wrlLoader.Load(Path3D);
                vertices = wrlLoader.Vertices;
            }
            else if (Path3D.Contains(".ply"))
            {
                plyLoader = new PLYLoader();
                plyLoader.Load(Path3D);
                vertices = plyLoader.Vertices;
            }
            (float x, float y, float z) = Visualizador3DModel.CalculateCenter(vertices);

            // Centraliza o modelo
            for (int i = 0; i < vertices.Count; i += 3)
            {
                // Subtracting the center from each x, y, z triple moves the model's center to the
                // origin, where every rotation in Paint pivots. Example: a vertex at (5, 2, 1)
                // with center (4, 2, 0) becomes (1, 0, 1).
                vertices[i] -= x;
                vertices[i + 1] -= y + 0;
                vertices[i + 2] -= z;
            }
        }

        private void GlControl_Resize(object sender, EventArgs e)
        {
            // The viewport matches the control's pixel size, and the horizontal extent is the
            // aspect ratio times zoom so shapes keep their proportions. Example: 800 by 600 with
            // zoom 1 gives left -1.333, right 1.333, bottom -1 and top 1.
            GL.Viewport(0, 0, glControl.Width, glControl.Height);
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            var aspectRatio = (float)glControl.Width / glControl.Height;
            GL.Frustum(-aspectRatio * zoom, aspectRatio * zoom, -1.0 * zoom, 1.0 * zoom, 1.0, 100.0); // Ajustando o aspecto
            glControl.Invalidate();
        }

        private void GlControl_Paint(object sender, PaintEventArgs e)
        {
            // Modelview is rebuilt from identity on every paint in this order: pan, push back,
            // camera pitch, then yaw. The ground and letters are drawn under this camera transform
            // only.
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();

            GL.Translate(positionX, positionY, -cameraDistance);
            GL.Rotate(rotationX, 1.0, 0.0, 0.0);
            GL.Rotate(rotationY, 0.0, 1.0, 0.0);
            DrawGround(); // Desenha o plano de terra
                          // Desenha as letras no plano de terra
            DrawText("S", -0.05f, 0f, 10f);  // Letra S, distante 10 unidades para o sul
            DrawText("N", -0.05f, 0f, -10f);   // Letra N, distante 10 unidades para o norte
            DrawText("L", 10f, 0f, -0.05f);   // Letra L, distante 10 unidades para o leste
            DrawText("O", -10f, 0f, -0.05f); // Letra O, distante 10 unidades para o oeste
                                             // Rotaciona o modelo

            GL.Rotate(AnguloX, 0.0, 0.0, 1.0);
            // Together with the AnguloX rotation above, these turn only the model, because the
            // ground and letters are already drawn. AnguloZ is offset by 180 degrees, so with all
            // angles 0 the model is still turned half a turn about Y.
            GL.Rotate(AnguloY, 1.0, 0.0, 0.0);
            GL.Rotate(AnguloZ - 180, 0.0, 1.0, 0.0);
            // A single Triangles batch serves whichever loader is set. Every branch emits vertices
            // in groups of three, and vertex n of each loader sits at positions 3n, 3n+1 and 3n+2
            // of its flat Vertices list.
            GL.Begin(PrimitiveType.Triangles);

            var color = Color.Gray;
            if (objLoader != null)
            {
                foreach (var face in objLoader.Faces)
                {

                    // Faces with no material, or with a name absent from Materials, fall back to
                    // gray.
                    Material material = face.MaterialName == null || !objLoader.Materials.ContainsKey(face.MaterialName)
                        ? new Material { Name = "Default", DiffuseColor = color }
                        : objLoader.Materials[face.MaterialName];

                    GL.Color3(material.DiffuseColor);
                    // Fan triangulation around the face's first index: a quad a, b, c, d yields
                    // (a, b, c) and (a, c, d). Faces with fewer than three indices emit nothing.
                    for (int i = 0; i < face.Indices.Count - 2; i++)
                    {
                        // Triangulação das faces, caso sejam mais que triângulos (quadriláteros, por exemplo)
                        GL.Vertex3(objLoader.Vertices[face.Indices[0] * 3], objLoader.Vertices[face.Indices[0] * 3 + 1], objLoader.Vertices[face.Indices[0] * 3 + 2]);
                        GL.Vertex3(objLoader.Vertices[face.Indices[i + 1] * 3], objLoader.Vertices[face.Indices[i + 1] * 3 + 1], objLoader.Vertices[face.Indices[i + 1] * 3 + 2]);
                        GL.Vertex3(objLoader.Vertices[face.Indices[i + 2] * 3], objLoader.Vertices[face.Indices[i + 2] * 3 + 1], objLoader.Vertices[face.Indices[i + 2] * 3 + 2]);
                    }
                }
            }
            else if (stlLoader != null)
            {
                for (int i = 0; i < stlLoader.Indices.Count; i += 3)
                {
                    // Indices hold three entries per triangle and Colors one color per triangle,
                    // so triangle i/3 picks its color; for i = 6 that is Colors[2].
                    var colorSTL = stlLoader.Colors[i / 3]; // Cor para cada triângulo
                    GL.Color3(colorSTL); // Define a cor

                    GL.Vertex3(stlLoader.Vertices[stlLoader.Indices[i] * 3], stlLoader.Vertices[stlLoader.Indices[i] * 3 + 1], stlLoader.Vertices[stlLoader.Indices[i] * 3 + 2]);
                    GL.Vertex3(stlLoader.Vertices[stlLoader.Indices[i + 1] * 3], stlLoader.Vertices[stlLoader.Indices[i + 1] * 3 + 1], stlLoader.Vertices[stlLoader.Indices[i + 1] * 3 + 2]);
                    GL.Vertex3(stlLoader.Vertices[stlLoader.Indices[i + 2] * 3], stlLoader.Vertices[stlLoader.Indices[i + 2] * 3 + 1], stlLoader.Vertices[stlLoader.Indices[i + 2] * 3 + 2]);
                }
            }
            else if (wrlLoader != null)
            {

                // Same per-triangle layout as STL, except that an empty Colors list makes every
                // triangle gray.
                for (int i = 0; i < wrlLoader.Indices.Count; i += 3)
                {
                    // Renderiza o modelo VRML com cores
                    var colorVRML = wrlLoader.Colors.Count > 0 ? wrlLoader.Colors[i / 3] : color;
                    GL.Color3(colorVRML); // Definindo a cor
                    GL.Vertex3(wrlLoader.Vertices[wrlLoader.Indices[i] * 3], wrlLoader.Vertices[wrlLoader.Indices[i] * 3 + 1], wrlLoader.Vertices[wrlLoader.Indices[i] * 3 + 2]);
                    GL.Vertex3(wrlLoader.Vertices[wrlLoader.Indices[i + 1] * 3], wrlLoader.Vertices[wrlLoader.Indices[i + 1] * 3 + 1], wrlLoader.Vertices[wrlLoader.Indices[i + 1] * 3 + 2]);
                    GL.Vertex3(wrlLoader.Vertices[wrlLoader.Indices[i + 2] * 3], wrlLoader.Vertices[wrlLoader.Indices[i + 2] * 3 + 1], wrlLoader.Vertices[wrlLoader.Indices[i + 2] * 3 + 2]);
                }
            }
            else if (plyLoader != null)
            {
                for (int i = 0; i < plyLoader.Indices.Count; i += 3)
                {
                    // Colors are indexed per vertex, using the first vertex of each triangle. They
                    // are used only when there is a color for every vertex; otherwise every
                    // triangle is gray.
                    var colorPLY = plyLoader.Colors.Count > 0 && plyLoader.Colors.Count() >= plyLoader.Vertices.Count / 3 ? plyLoader.Colors[plyLoader.Indices[i]] : color;
                    GL.Color3(colorPLY); // Define a cor

                    // Assegurando que as coordenadas X, Y e Z são usadas corretamente
                    // Vértice 1 (X, Y, Z)
                    GL.Vertex3(
                        plyLoader.Vertices[plyLoader.Indices[i] * 3],      // X do vértice 1
                        plyLoader.Vertices[plyLoader.Indices[i] * 3 + 1],  // Y do vértice 1
                        plyLoader.Vertices[plyLoader.Indices[i] * 3 + 2]   // Z do vértice 1
                    );

                    // Vértice 2 (X, Y, Z)
                    GL.Vertex3(
                        plyLoader.Vertices[plyLoader.Indices[i + 1] * 3],  // X do vértice 2
                        plyLoader.Vertices[plyLoader.Indices[i + 1] * 3 + 1], // Y do vértice 2
                        plyLoader.Vertices[plyLoader.Indices[i + 1] * 3 + 2]  // Z do vértice 2
                    );

                    // Vértice 3 (X, Y, Z)
                    GL.Vertex3(
                        plyLoader.Vertices[plyLoader.Indices[i + 2] * 3],  // X do vértice 3
                        plyLoader.Vertices[plyLoader.Indices[i + 2] * 3 + 1], // Y do vértice 3
                        plyLoader.Vertices[plyLoader.Indices[i + 2] * 3 + 2]  // Z do vértice 3
                    );
                }
            }
            GL.End();
            // Presents the back buffer once the whole frame (ground, letters and model) is drawn.
            glControl.SwapBuffers();
        }

        /// <summary>
        /// Green square 20 units wide at height -1, spanning -10 to 10 in x and z. The letters sit
        /// at its edges, 10 units from the origin.
        /// </summary>
        private void DrawGround()
        {
            GL.Begin(PrimitiveType.Quads);
            GL.Color3(Color.Green); // Cor do plano de terra (verde)
            GL.Vertex3(-10.0f, -1.0f, -10.0f);
            GL.Vertex3(10.0f, -1.0f, -10.0f);
            GL.Vertex3(10.0f, -1.0f, 10.0f);
            GL.Vertex3(-10.0f, -1.0f, 10.0f);
            GL.End();
        }

        /// <summary>
        /// GL.RasterPos3 transforms the point by the current modelview and projection, so letters
        /// follow the camera. Their pixels are still drawn unscaled and unrotated, and a position
        /// that falls outside the view discards the whole letter.
        /// </summary>
        private void DrawText(string text, float x, float y, float z)
        {
            // Usando Bitmap para gerar a imagem do texto
            Bitmap bitmap = new Bitmap(25, 25);
            // The 25 by 25 bitmap is filled with the clear color so its background matches the
            // sky.
            Graphics g = Graphics.FromImage(bitmap);
            g.Clear(Color.SkyBlue);
            g.DrawString(text, new Font("Arial", 16), Brushes.White, new PointF(0, 0));
            g.Flush();
            // Rotate180FlipX amounts to a vertical flip. DrawPixels fills rows from the bottom up
            // while bitmap rows run top to bottom, so without it the letter would appear upside
            // down.
            bitmap.RotateFlip(RotateFlipType.Rotate180FlipX);  // Rotaciona 180° no eixo X
            // Carregar a imagem para OpenGL sem converter diretamente
            BitmapData data = bitmap.LockBits(new Rectangle(0, 0, bitmap.Width, bitmap.Height),
                                              ImageLockMode.ReadOnly,
                                              System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            // Definir a posição no mundo 3D
            GL.RasterPos3(x, y, z);

            // Desenhar os pixels
            GL.DrawPixels(bitmap.Width, bitmap.Height, OpenTK.Graphics.OpenGL.PixelFormat.Bgra, OpenTK.Graphics.OpenGL.PixelType.UnsignedByte, data.Scan0);
            // Format32bppArgb stores each pixel as B, G, R, A bytes, matching the Bgra format
            // passed to DrawPixels. DrawPixels has read the pixels by the time it returns, so the
            // bits can then be unlocked and the bitmap freed.
            bitmap.UnlockBits(data);
            bitmap.Dispose();
        }

        /// <summary>
        /// Wheel up shrinks zoom by 10% and wheel down grows it by 10%, then the projection is
        /// rebuilt with the current aspect ratio. Example: two notches up take zoom from 1 to 0.9
        /// to 0.81, so the scene looks about 23% larger. A zero delta leaves zoom unchanged.
        /// </summary>
        private void GlControl_MouseWheel(object sender, MouseEventArgs e)
        {
            if (e.Delta > 0)
            {
                zoom *= 0.9f; // Diminui o zoom
            }
            else if (e.Delta < 0)
            {
                zoom *= 1.1f; // Aumenta o zoom
            }
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            var aspectRatio = (float)glControl.Width / glControl.Height;
            GL.Frustum(-aspectRatio * zoom, aspectRatio * zoom, -1.0 * zoom, 1.0 * zoom, 1.0, 100.0);
            glControl.Invalidate();
        }

        private void GlControl_MouseDown(object sender, MouseEventArgs e)
        {
            // Left starts rotation and middle starts panning. Each records the press point as the
            // reference for the first move.
            if (e.Button == MouseButtons.Left)
            {
                isDragging = true;
                lastMousePosition = e.Location;
            }
            else if (e.Button == MouseButtons.Middle) // Verificar se o botão do meio foi pressionado
            {
                isMiddleButtonDragging = true;
                lastMousePosition = e.Location;
            }
        }

        private void GlControl_MouseUp(object sender, MouseEventArgs e)
        {
            // Only the released button's flag is cleared, so the other drag continues.
            if (e.Button == MouseButtons.Left)
            {
                isDragging = false;
            }
            else if (e.Button == MouseButtons.Middle) // Finaliza o movimento do botão do meio
            {
                isMiddleButtonDragging = false;
            }
        }

        private void GlControl_MouseMove(object sender, MouseEventArgs e)
        {
            // Rotation takes precedence when both buttons are held, because panning is the else
            // branch. Each pixel adds 0.5 degrees: dragging 20 pixels right adds 10 to rotationY,
            // and vertical motion tilts about X.
            if (isDragging)
            {
                var dx = e.X - lastMousePosition.X;
                var dy = e.Y - lastMousePosition.Y;

                rotationX += dy * 0.5f;  // Rotaciona verticalmente
                rotationY += dx * 0.5f;  // Rotaciona horizontalmente

                lastMousePosition = e.Location;
                glControl.Invalidate();  // Re-renderiza o GLControl
            }
            else if (isMiddleButtonDragging) // Movimento de translação com o botão do meio
            {
                var dx = e.X - lastMousePosition.X;
                var dy = e.Y - lastMousePosition.Y;

                positionX += dx * 0.01f; // Ajuste o fator de escala para mover o modelo horizontalmente
                // Screen Y grows downward while scene Y grows upward, hence the subtraction. At
                // 0.01 units per pixel, a 100-pixel drag pans one unit.
                positionY -= dy * 0.01f; // Ajuste o fator de escala para mover o modelo verticalmente

                lastMousePosition = e.Location;
                glControl.Invalidate(); // Re-renderiza o GLControl
            }
        }


    }
}
