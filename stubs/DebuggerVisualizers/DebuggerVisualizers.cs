// Stand-in for Microsoft.VisualStudio.DebuggerVisualizers, the debugger's visualizer API, which is
// not served. It holds what the visualizers call, plus VisualizerDevelopmentHost, the debugger's
// part: it hands a visualizer the object (by serialization, as the debugger does) and a service
// that shows the visualizer's window modally.
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace Microsoft.VisualStudio.DebuggerVisualizers
{
    /// <summary>
    /// Shows a visualizer's window.
    /// </summary>
    public interface IDialogVisualizerService
    {
        DialogResult ShowDialog(Form form);
    }

    /// <summary>
    /// Hands a visualizer the object it shows.
    /// </summary>
    public interface IVisualizerObjectProvider
    {
        object GetObject();
    }

    /// <summary>
    /// A visualizer that shows the object in a modal window.
    /// </summary>
    public abstract class DialogDebuggerVisualizer
    {
        protected internal abstract void Show(IDialogVisualizerService windowService, IVisualizerObjectProvider objectProvider);
    }

    /// <summary>
    /// The debuggee side: writes the object for the visualizer to read.
    /// </summary>
    public class VisualizerObjectSource
    {
        public virtual void GetData(object target, Stream outgoingData)
        {
            new BinaryFormatter().Serialize(outgoingData, target);
        }
    }

    /// <summary>
    /// Opens a visualizer on an object, as the debugger does.
    /// </summary>
    public class VisualizerDevelopmentHost
    {
        private readonly object target;
        private readonly Type visualizer;

        public VisualizerDevelopmentHost(object objectToVisualize, Type visualizer)
        {
            target = objectToVisualize;
            this.visualizer = visualizer;
        }

        public void ShowVisualizer()
        {
            var data = new MemoryStream();
            new VisualizerObjectSource().GetData(target, data);
            data.Position = 0;
            var instance = (DialogDebuggerVisualizer)Activator.CreateInstance(visualizer);
            instance.Show(new DialogService(), new ObjectProvider(data));
        }

        private class DialogService : IDialogVisualizerService
        {
            public DialogResult ShowDialog(Form form)
            {
                return form.ShowDialog();
            }
        }

        private class ObjectProvider : IVisualizerObjectProvider
        {
            private readonly Stream data;

            public ObjectProvider(Stream data)
            {
                this.data = data;
            }

            public object GetObject()
            {
                data.Position = 0;
                return new BinaryFormatter().Deserialize(data);
            }
        }
    }
}
