/*
 * Renders an OpenGL 3D scene inside a WinForms host: a floor grid, axis lines, a flat marker at
 * the origin, and one translucent box per item passed to SetBboxes, with mouse orbit, pan and
 * zoom. Initialize must run first. It creates the GLControl, wires its Load, Resize and Paint
 * events and the mouse handlers, and docks it into the host. Mouse handlers only update the shared
 * camera fields and call Invalidate. OnPaint rebuilds the modelview matrix from those fields on
 * every repaint, while zoom and resize also rebuild the projection.
 */
using OpenTK;
using OpenTK.Graphics.OpenGL;
using System;
using System.Collections.Generic;
using System.Windows.Forms; // <- necessário para UserControl, Form, Control

namespace LanveVio.Models
{
    public class Bbox3DViewer
    {
        /// <summary>
        /// Stays null until Initialize runs, so SetBboxes uses a null-conditional call on it.
        /// </summary>
        private GLControl gl;
        /// <summary>
        /// Scales the frustum width and height, so values below 1 narrow the view and magnify the
        /// scene; kept within 0.2 to 4 by OnWheel.
        /// </summary>
        private float zoom = 1f;
        /// <summary>
        /// How far the scene is pushed along negative Z before rotation, so the origin sits 12
        /// units in front of the near plane's eye point.
        /// </summary>
        private float cameraDist = 12f;
        /// <summary>
        /// Pitch and yaw in degrees, changed by left-drag; pitch is clamped to ±89 in OnMouseMove.
        /// </summary>
        private float rotX = 25f, rotY = 20f;
        private float panX = 0f, panY = 0f;
        /// <summary>
        /// Position of the previous mouse event, so each move adds only the delta since the last
        /// one.
        /// </summary>
        private System.Drawing.Point lastMouse;
        private bool dragLeft, dragMid;

        // robô visual
        public float GridHalf = 12f; // 24 m / 2
        /// <summary>
        /// The robot marker spans ±RobotHalfW across Z and runs from x = -0.1 to RobotL, with its
        /// arrow tip at RobotL + 0.1.
        /// </summary>
        public float RobotHalfW = 0.3f;
        public float RobotL = 0.6f;

        // estado
        private readonly List<LivoxBboxModel> boxes = new List<LivoxBboxModel>();

        public void Initialize(Control host)
        {
            // Handlers are attached before the control is added to the host, so Load, which sets
            // clear colour, depth test and projection, fires with them in place.
            gl = new GLControl();
            gl.Dock = DockStyle.Fill;
            gl.Load += OnLoad;
            gl.Resize += OnResize;
            gl.Paint += OnPaint;

            gl.Visible = true;

            gl.MouseWheel += OnWheel;
            gl.MouseDown += OnMouseDown;
            gl.MouseUp += OnMouseUp;
            gl.MouseMove += OnMouseMove;

            host.Controls.Add(gl);
        }

        /// <summary>
        /// Replaces the whole box list; a null argument just clears it. Before Initialize the boxes
        /// are stored and drawn on the first paint.
        /// </summary>
        public void SetBboxes(IEnumerable<LivoxBboxModel> list)
        {
            boxes.Clear();
            if (list != null) boxes.AddRange(list);
            gl?.Invalidate();
        }

        private void OnLoad(object s, EventArgs e)
        {
            GL.ClearColor(System.Drawing.Color.FromArgb(10, 12, 18));
            GL.Enable(EnableCap.DepthTest);
            UpdateProjection();
        }

        private void OnResize(object s, EventArgs e)
        {
            // A zero height (for example a minimised window) skips the viewport update;
            // UpdateProjection also guards the divide with Math.Max.
            if (gl.ClientSize.Height == 0) return;
            GL.Viewport(0, 0, gl.Width, gl.Height);
            UpdateProjection();
            gl.Invalidate();
        }

        private void UpdateProjection()
        {
            GL.MatrixMode(MatrixMode.Projection);
            GL.LoadIdentity();
            // With a 800×600 control and zoom 1, aspect is 1.333, so the frustum spans x ±1.333
            // and y ±1 at the near plane 0.5.
            float aspect = gl.Width / (float)Math.Max(1, gl.Height);
            GL.Frustum(-aspect * zoom, aspect * zoom, -1.0 * zoom, 1.0 * zoom, 0.5, 200.0);
        }

        private void OnPaint(object s, PaintEventArgs e)
        {
            GL.Clear(ClearBufferMask.ColorBufferBit | ClearBufferMask.DepthBufferBit);
            GL.MatrixMode(MatrixMode.Modelview);
            GL.LoadIdentity();

            // Translation is issued before the rotations, so vertices are rotated about the world
            // origin first (yaw, then pitch) and only then moved by pan and camera distance.
            GL.Translate(panX, panY, -cameraDist);
            GL.Rotate(rotX, 1, 0, 0);
            GL.Rotate(rotY, 0, 1, 0);

            DrawGroundGrid(GridHalf, 1f);
            DrawAxes(2f);
            DrawRobotGlyph();

            // Model centre cx, cy, cz and sizes d, w, h are passed in that order; DrawBox maps cy
            // and w onto GL Z and cz and h onto GL Y.
            foreach (var b in boxes)
                DrawBox((float)b.cx, (float)b.cy, (float)b.cz, (float)b.d, (float)b.w, (float)b.h);

            // Double buffering: nothing drawn above is visible until this swap.
            gl.SwapBuffers();
        }

        // ===== desenhos auxiliares =====
        private void DrawGroundGrid(float half, float step)
        {
            GL.Disable(EnableCap.Lighting);
            GL.LineWidth(1);

            GL.Begin(PrimitiveType.Lines);
            // Lines run from -half to +half in steps of step; with half 12 and step 1 that is 25
            // lines per direction.
            for (float x = -half; x <= half; x += step)
            {
                // Every fifth line is brighter: -10, -5, 0, 5 and 10 match because their remainder
                // by 5 is 0, while -12 gives a remainder of 2 and stays dim.
                var c = Math.Abs(x % 5f) < 1e-3 ? System.Drawing.Color.FromArgb(90, 220, 220, 220)
                                                : System.Drawing.Color.FromArgb(40, 180, 180, 180);
                GL.Color3(c);
                // The grid sits 0.001 below y = 0, so the floor axes drawn at y = 0 just above it
                // win the depth test.
                GL.Vertex3(x, -0.001, -half);
                GL.Vertex3(x, -0.001, half);
            }
            for (float z = -half; z <= half; z += step)
            {
                var c = Math.Abs(z % 5f) < 1e-3 ? System.Drawing.Color.FromArgb(90, 220, 220, 220)
                                                : System.Drawing.Color.FromArgb(40, 180, 180, 180);
                GL.Color3(c);
                GL.Vertex3(-half, -0.001, z);
                GL.Vertex3(half, -0.001, z);
            }
            GL.End();

            // eixos do chão
            GL.LineWidth(2);
            GL.Begin(PrimitiveType.Lines);
            GL.Color3(System.Drawing.Color.FromArgb(160, 80, 180, 255)); // X azulado
            GL.Vertex3(0, 0, 0); GL.Vertex3(3, 0, 0);
            GL.Color3(System.Drawing.Color.FromArgb(160, 80, 255, 180)); // Z esverdeado
            GL.Vertex3(0, 0, 0); GL.Vertex3(0, 0, 3);
            GL.End();
        }

        private void DrawAxes(float len)
        {
            GL.LineWidth(2);
            GL.Begin(PrimitiveType.Lines);
            GL.Color3(System.Drawing.Color.Red); GL.Vertex3(0, 0, 0); GL.Vertex3(len, 0, 0);
            GL.Color3(System.Drawing.Color.Green); GL.Vertex3(0, 0, 0); GL.Vertex3(0, 0, len);
            // Blue marks the vertical GL Y axis, while green runs along Z, which this scene treats
            // as the second floor axis.
            GL.Color3(System.Drawing.Color.Blue); GL.Vertex3(0, 0, 0); GL.Vertex3(0, len, 0);
            GL.End();
        }

        private void DrawRobotGlyph()
        {
            float hw = RobotHalfW, l = RobotL;

            // A filled footprint quad is drawn first and then outlined with the same four corners.
            GL.Color4(System.Drawing.Color.FromArgb(70, 0, 255, 255));
            GL.Begin(PrimitiveType.Quads);
            GL.Vertex3(-0.1, 0, -hw);
            GL.Vertex3(l, 0, -hw);
            GL.Vertex3(l, 0, hw);
            GL.Vertex3(-0.1, 0, hw);
            GL.End();

            GL.Color3(System.Drawing.Color.Cyan);
            GL.LineWidth(2);
            GL.Begin(PrimitiveType.LineLoop);
            GL.Vertex3(-0.1, 0, -hw);
            GL.Vertex3(l, 0, -hw);
            GL.Vertex3(l, 0, hw);
            GL.Vertex3(-0.1, 0, hw);
            GL.End();

            // A small arrowhead just past the front edge shows which way +X points.
            GL.Begin(PrimitiveType.Triangles);
            GL.Color3(System.Drawing.Color.Cyan);
            GL.Vertex3(l + 0.1, 0, 0);
            GL.Vertex3(l - 0.1, 0, -0.1);
            GL.Vertex3(l - 0.1, 0, 0.1);
            GL.End();
        }

        private void DrawBox(float cx, float cy, float cz, float dx, float dy, float dz)
        {
            float x0 = cx - dx / 2f, x1 = cx + dx / 2f;
            // Model Y becomes GL Z and model Z becomes GL Y, so a box's height stands vertically
            // in the view. For cy 2 and w 1, GL Z runs from 1.5 to 2.5.
            float z0 = cy - dy / 2f, z1 = cy + dy / 2f; // topo no Y
            float y0 = cz - dz / 2f, y1 = cz + dz / 2f;

            // faces translúcidas
            GL.Enable(EnableCap.Blend);
            // Standard alpha blending: alpha 50 of 255 lets about 20% of the face colour cover
            // what is behind it. Blend is turned off again afterwards so later primitives are
            // drawn opaque.
            GL.BlendFunc(BlendingFactorSrc.SrcAlpha, BlendingFactorDest.OneMinusSrcAlpha);
            GL.Color4(System.Drawing.Color.FromArgb(50, 255, 180, 0));
            GL.Begin(PrimitiveType.Quads);
            // X
            GL.Vertex3(x1, y0, z0); GL.Vertex3(x1, y0, z1); GL.Vertex3(x1, y1, z1); GL.Vertex3(x1, y1, z0);
            GL.Vertex3(x0, y0, z1); GL.Vertex3(x0, y0, z0); GL.Vertex3(x0, y1, z0); GL.Vertex3(x0, y1, z1);
            // Z
            GL.Vertex3(x0, y0, z1); GL.Vertex3(x1, y0, z1); GL.Vertex3(x1, y1, z1); GL.Vertex3(x0, y1, z1);
            GL.Vertex3(x1, y0, z0); GL.Vertex3(x0, y0, z0); GL.Vertex3(x0, y1, z0); GL.Vertex3(x1, y1, z0);
            // topo
            GL.Vertex3(x0, y1, z0); GL.Vertex3(x1, y1, z0); GL.Vertex3(x1, y1, z1); GL.Vertex3(x0, y1, z1);
            // base
            GL.Vertex3(x0, y0, z1); GL.Vertex3(x1, y0, z1); GL.Vertex3(x1, y0, z0); GL.Vertex3(x0, y0, z0);
            GL.End();
            GL.Disable(EnableCap.Blend);

            // arestas
            GL.Color3(System.Drawing.Color.Orange);
            GL.LineWidth(2);
            GL.Begin(PrimitiveType.Lines);
            // The twelve edges: four on the bottom face, four on the top face, then four vertical
            // edges joining them.
            Line(x0, y0, z0, x1, y0, z0); Line(x1, y0, z0, x1, y0, z1); Line(x1, y0, z1, x0, y0, z1); Line(x0, y0, z1, x0, y0, z0);
            Line(x0, y1, z0, x1, y1, z0); Line(x1, y1, z0, x1, y1, z1); Line(x1, y1, z1, x0, y1, z1); Line(x0, y1, z1, x0, y1, z0);
            Line(x0, y0, z0, x0, y1, z0); Line(x1, y0, z0, x1, y1, z0);
            Line(x1, y0, z1, x1, y1, z1); Line(x0, y0, z1, x0, y1, z1);
            GL.End();
        }

        /// <summary>
        /// Emits the two endpoints of one segment in the order received, so it only works between
        /// GL.Begin(Lines) and GL.End.
        /// </summary>
        private void Line(float x0, float z0, float y0, float x1, float z1, float y1)
        {
            GL.Vertex3(x0, z0, y0);
            GL.Vertex3(x1, z1, y1);
        }

        // ===== mouse =====
        private void OnWheel(object s, MouseEventArgs e)
        {
            // A forward wheel notch shrinks zoom by 10% and so zooms in. From 1, five forward
            // notches give about 0.59.
            zoom *= e.Delta > 0 ? 0.9f : 1.1f;
            if (zoom < 0.2f) zoom = 0.2f;
            if (zoom > 4f) zoom = 4f;
            UpdateProjection();
            gl.Invalidate();
        }

        private void OnMouseDown(object s, MouseEventArgs e)
        {
            lastMouse = e.Location;
            // Records which button started the drag; OnMouseMove checks left before middle, so
            // left wins if both are held.
            if (e.Button == MouseButtons.Left) dragLeft = true;
            if (e.Button == MouseButtons.Middle) dragMid = true;
        }

        private void OnMouseUp(object s, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left) dragLeft = false;
            if (e.Button == MouseButtons.Middle) dragMid = false;
        }

        private void OnMouseMove(object s, MouseEventArgs e)
        {
            if (dragLeft)
            {
                float dx = e.X - lastMouse.X;
                float dy = e.Y - lastMouse.Y;
                // Half a degree of rotation per pixel of mouse travel.
                rotY += dx * 0.5f;
                rotX += dy * 0.5f;
                rotX = Math.Max(-89f, Math.Min(89f, rotX));
                lastMouse = e.Location;
                gl.Invalidate();
            }
            else if (dragMid)
            {
                float dx = e.X - lastMouse.X;
                float dy = e.Y - lastMouse.Y;
                panX += dx * 0.01f;
                // Subtracted because screen Y grows downward while GL Y grows upward; 0.01 world
                // units per pixel.
                panY -= dy * 0.01f;
                lastMouse = e.Location;
                gl.Invalidate();
            }
        }
    }
}
