// Stand-in for the taldario.Obsidian MVVM library: interactions, the InteractionRequest that hands them
// to the view registered for them, and the InteractionInvoker that shows dialog interactions modally.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using taldario.Obsidian.Interaction;
using taldario.Obsidian.Interaction.DialogInteractions;

namespace taldario.Obsidian.Interaction
{
    public interface IInteraction
    {
    }
}

namespace taldario.Obsidian.Interaction.DialogInteractions
{
    public class FolderBrowserInteraction : IInteraction
    {
        public string Description { get; set; }
        public string SelectedPath { get; set; }
        public bool Success { get; set; }
    }
}

namespace taldario.Obsidian.Trigger
{
    public interface IInteractionRequest
    {
        void Raise<T>(T interaction) where T : IInteraction;
        Task RaiseAsync<T>(T interaction) where T : IInteraction;
        void Register<T>(Action<T, Action> handler) where T : IInteraction;
    }

    /// <summary>
    /// A view registers one handler per interaction type. A raised interaction goes to the handler of its
    /// exact type, which calls the finish callback when the user is done with it.
    /// </summary>
    public class InteractionRequest : IInteractionRequest
    {
        private readonly Dictionary<Type, Action<object, Action>> _handlers = new Dictionary<Type, Action<object, Action>>();

        public void Register<T>(Action<T, Action> handler) where T : IInteraction
        {
            _handlers[typeof(T)] = (interaction, finish) => handler((T)interaction, finish);
        }

        public void Raise<T>(T interaction) where T : IInteraction
        {
            RaiseAsync(interaction);
        }

        public Task RaiseAsync<T>(T interaction) where T : IInteraction
        {
            if (interaction == null || !_handlers.TryGetValue(interaction.GetType(), out var handler))
                return Task.CompletedTask;

            var finished = new TaskCompletionSource<object>();
            handler(interaction, () => finished.TrySetResult(null));
            return finished.Task;
        }
    }
}

namespace taldario.Obsidian
{
    public interface IInteractionInvoker
    {
        void Invoke<T>(T interaction) where T : IInteraction;
    }

    public class InteractionInvoker : IInteractionInvoker
    {
        public void Invoke<T>(T interaction) where T : IInteraction
        {
            if (!(interaction is FolderBrowserInteraction folderBrowser))
                throw new NotSupportedException("No dialog for " + typeof(T).Name);

            using (var dialog = new FolderBrowserDialog { Description = folderBrowser.Description, SelectedPath = folderBrowser.SelectedPath ?? "" })
            {
                folderBrowser.Success = dialog.ShowDialog() == DialogResult.OK;
                if (folderBrowser.Success)
                    folderBrowser.SelectedPath = dialog.SelectedPath;
            }
        }
    }
}
