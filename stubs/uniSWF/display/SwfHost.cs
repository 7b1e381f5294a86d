// Stand-in for the uniSWF renderer, written for this project: SwfHost, the host side of the
// display list. It is not a uniSWF member; the start program uses it to act as the player:
//
//   DisplayObject o = SwfHost.Find("popUpSmall.validateButton");  // a visible object by name or dotted path
//   SwfHost.Click("validateButton");        // MOUSE_DOWN, MOUSE_UP, then CLICK sent to it (they bubble)
//   Vector2 p = SwfHost.ScreenPoint(o);     // where the object's origin is on the screen
//   SwfHost.Type("inputText", "Bob");       // a TextField's text set as typed, CEvent.CHANGED sent to it
//   Console.Write(SwfHost.Describe());      // the visible objects, their texts and frames
//
// The objects searched are those on Stage.instance and those in the clips of the live
// MovieClipBehaviours (clips shown in the 3D scene). An object is visible if it and all its
// parents are visible. A path "a.b.c" names an object c whose parent is b, whose parent is a. When
// several visible objects match, the topmost (the one added last) is taken. A text input made by
// the game opens the engine's on-screen keyboard when it gets the focus: the host then types into
// Engine.Keyboard (its text, then active = false) as a player would.
using System.Collections.Generic;
using System.Text;
using pumpkin.events;
using pumpkin.text;
using UnityEngine;

namespace pumpkin.display
{
    public static class SwfHost
    {
        /// <summary>The roots searched: the stage, then the clips of the live MovieClipBehaviours.</summary>
        public static IEnumerable<DisplayObject> Roots()
        {
            yield return Stage.instance;
            foreach (MovieClipBehaviour b in MovieClipBehaviour.Live())
                yield return b.movieClip;
        }

        /// <summary>The visible objects matching the name or dotted path, topmost first.</summary>
        public static List<DisplayObject> FindAll(string nameOrPath)
        {
            string[] path = nameOrPath.Split('.');
            List<DisplayObject> found = new List<DisplayObject>();
            foreach (DisplayObject root in Roots())
                Collect(root, path, found);
            return found;
        }

        /// <summary>The topmost visible object matching the name or dotted path, or null.</summary>
        public static DisplayObject Find(string nameOrPath)
        {
            List<DisplayObject> found = FindAll(nameOrPath);
            return found.Count > 0 ? found[0] : null;
        }

        /// <summary>Clicks the object found: false if there is none.</summary>
        public static bool Click(string nameOrPath)
        {
            DisplayObject target = Find(nameOrPath);
            if (target == null) return false;
            Click(target);
            return true;
        }

        /// <summary>Sends MouseEvent.MOUSE_DOWN, MOUSE_UP, then CLICK to the object (each bubbles up to its root).</summary>
        public static void Click(DisplayObject target)
        {
            target.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_DOWN));
            target.dispatchEvent(new MouseEvent(MouseEvent.MOUSE_UP));
            target.dispatchEvent(new MouseEvent(MouseEvent.CLICK));
        }

        /// <summary>Where the object's origin is on the screen: pixels, origin bottom left, as the engine's
        /// Input.mousePosition (the stage's origin is its top left).</summary>
        public static Vector2 ScreenPoint(DisplayObject target)
        {
            float x = 0f, y = 0f;
            for (DisplayObject o = target; o != null && !(o is Stage); o = o.parent)
            {
                x = o.x + x * o.scaleX;
                y = o.y + y * o.scaleY;
            }
            return new Vector2(x, Screen.height - y);
        }

        /// <summary>Sets the text of the TextField found, as typed into it, and sends it CEvent.CHANGED:
        /// false if there is no such visible TextField.</summary>
        public static bool Type(string nameOrPath, string text)
        {
            foreach (DisplayObject o in FindAll(nameOrPath))
                if (o is TextField field)
                {
                    field.text = text;
                    field.dispatchEvent(new CEvent(CEvent.CHANGED, true));
                    return true;
                }
            return false;
        }

        /// <summary>The visible objects, one a line, indented by depth: name, "text" of a text field that has
        /// one, [frame/total label] of a clip of several frames, * if it listens for mouse events.</summary>
        public static string Describe()
        {
            StringBuilder text = new StringBuilder();
            foreach (DisplayObject root in Roots())
                Describe(root, 0, text);
            return text.ToString();
        }

        private static void Describe(DisplayObject o, int depth, StringBuilder text)
        {
            if (!o.visible) return;
            text.Append(' ', depth * 2).Append(o.name.Length > 0 ? o.name : "(unnamed)");
            if (o is TextField field && field.text.Length > 0) text.Append(" \"").Append(field.text).Append('"');
            if (o is MovieClip clip && clip.totalFrames > 1)
            {
                text.Append(" [").Append(clip.currentFrame).Append('/').Append(clip.totalFrames);
                if (clip.currentLabel != null) text.Append(' ').Append(clip.currentLabel);
                text.Append(']');
            }
            if (o.hasEventListener(MouseEvent.CLICK) || o.hasEventListener(MouseEvent.MOUSE_DOWN) || o.hasEventListener(MouseEvent.MOUSE_UP))
                text.Append(" *");
            text.Append('\n');
            if (o is DisplayObjectContainer container)
                foreach (DisplayObject child in container.Children)
                    Describe(child, depth + 1, text);
        }

        /// <summary>Adds the visible objects under o (o included) that match the path, topmost first.</summary>
        private static void Collect(DisplayObject o, string[] path, List<DisplayObject> found)
        {
            if (!o.visible) return;
            if (o is DisplayObjectContainer container)
                for (int i = container.Children.Count - 1; i >= 0; i--)
                    Collect(container.Children[i], path, found);
            if (Matches(o, path)) found.Add(o);
        }

        private static bool Matches(DisplayObject o, string[] path)
        {
            for (int i = path.Length - 1; i >= 0; i--, o = o.parent)
                if (o == null || o.name != path[i]) return false;
            return true;
        }
    }
}
