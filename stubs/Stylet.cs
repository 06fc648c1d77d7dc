/*
 * Stand-in for Stylet (MVVM framework), which the package registry does not serve. Only the
 * members the program calls are here: screens with change notification and close requests,
 * a conductor holding child screens, an event aggregator that delivers each published message to
 * the subscribers handling its type, a window manager that finds a view model's view by name,
 * the s:Action markup extension, a trace logger and a container over Microsoft's DI provider.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.Extensions.DependencyInjection;

namespace Stylet
{
    public interface IScreen : INotifyPropertyChanged
    {
        object View { get; }
        void AttachView(object view);
        void Close();
    }

    public class Screen : IScreen
    {
        public event PropertyChangedEventHandler PropertyChanged;
        public object View { get; private set; }
        /// <summary>Set by the window manager to close the window that shows this screen.</summary>
        public Action<bool?> CloseView { get; set; }

        public void AttachView(object view)
        {
            View = view;
            OnViewLoaded();
        }

        protected virtual void OnViewLoaded() { }
        protected virtual void OnClose() { }

        public void Close() => OnClose();

        public virtual void RequestClose(bool? dialogResult = null)
        {
            if (CloseView != null)
                CloseView(dialogResult);
            else
                Close();
        }

        protected void NotifyOfPropertyChange([CallerMemberName] string propertyName = "")
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected bool SetAndNotify<T>(ref T field, T value, [CallerMemberName] string propertyName = "")
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false;
            field = value;
            NotifyOfPropertyChange(propertyName);
            return true;
        }
    }

    public class Conductor<T> where T : class
    {
        public class Collection
        {
            public class OneActive : Screen
            {
                private T _activeItem;
                public ObservableCollection<T> Items { get; } = new();
                public T ActiveItem { get => _activeItem; set => SetAndNotify(ref _activeItem, value); }
            }
        }
    }

    public interface IHandle<in TMessage>
    {
        void Handle(TMessage message);
    }

    public interface IEventAggregator
    {
        void Subscribe(object handler);
        void Unsubscribe(object handler);
        void Publish(object message);
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly List<object> _handlers = new();

        public void Subscribe(object handler)
        {
            lock (_handlers)
                if (!_handlers.Contains(handler))
                    _handlers.Add(handler);
        }

        public void Unsubscribe(object handler)
        {
            lock (_handlers)
                _handlers.Remove(handler);
        }

        /// <summary>Calls Handle on every subscriber with an IHandle&lt;T&gt; the message is a T of.</summary>
        public void Publish(object message)
        {
            object[] handlers;
            lock (_handlers)
                handlers = _handlers.ToArray();
            foreach (var handler in handlers)
            {
                foreach (var itf in handler.GetType().GetInterfaces())
                {
                    if (itf.IsGenericType && itf.GetGenericTypeDefinition() == typeof(IHandle<>) &&
                        itf.GetGenericArguments()[0].IsInstanceOfType(message))
                        itf.GetMethod("Handle")!.Invoke(handler, [message]);
                }
            }
        }
    }

    public interface IWindowManager
    {
        void ShowWindow(object viewModel);
        bool? ShowDialog(object viewModel);
    }

    /// <summary>
    /// Finds the view of a view model by replacing "ViewModel" with "View" in its type name,
    /// binds the two and shows the view as a window.
    /// </summary>
    public class WindowManager : IWindowManager
    {
        public void ShowWindow(object viewModel) => CreateWindow(viewModel).Show();

        public bool? ShowDialog(object viewModel) => CreateWindow(viewModel).ShowDialog();

        public static object CreateView(object viewModel)
        {
            var type = viewModel.GetType();
            var view = Activator.CreateInstance(type.Assembly.GetType(type.FullName!.Replace("ViewModel", "View"), true)!);
            ((System.Windows.FrameworkElement)view).DataContext = viewModel;
            (viewModel as IScreen)?.AttachView(view);
            return view;
        }

        private static System.Windows.Window CreateWindow(object viewModel)
        {
            var view = CreateView(viewModel);
            var win = view as System.Windows.Window ?? new System.Windows.Window { Content = view, SizeToContent = System.Windows.SizeToContent.WidthAndHeight };
            if (viewModel is Screen screen)
            {
                screen.CloseView = result =>
                {
                    if (result.HasValue && System.Windows.Interop.ComponentDispatcher.IsThreadModal)
                        win.DialogResult = result;
                    win.Close();
                };
                win.Closed += (s, e) => screen.Close();
            }
            return win;
        }
    }

    /// <summary>
    /// {s:Action Method}: a command that calls the named method on the element's DataContext.
    /// </summary>
    public class Action : System.Windows.Markup.MarkupExtension
    {
        public Action(string method) { Method = method; }
        public string Method { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var target = (serviceProvider.GetService(typeof(System.Windows.Markup.IProvideValueTarget)) as System.Windows.Markup.IProvideValueTarget)?.TargetObject;
            return new ActionCommand(() => (target as System.Windows.FrameworkElement)?.DataContext, Method);
        }

        private class ActionCommand(Func<object> context, string method) : System.Windows.Input.ICommand
        {
            public event EventHandler CanExecuteChanged { add { } remove { } }
            public bool CanExecute(object parameter) => true;
            public void Execute(object parameter)
            {
                var target = context();
                var info = target?.GetType().GetMethod(method);
                info?.Invoke(target, info.GetParameters().Length == 0 ? null : [parameter]);
            }
        }
    }

    public interface ILogger
    {
        void LogInfo(string format, params object[] args);
        void LogWarning(string format, params object[] args);
        void LogError(Exception exception, string message = null);
    }

    public class TraceLogger : ILogger
    {
        public void LogInfo(string format, params object[] args)
            => System.Diagnostics.Trace.WriteLine(args.Length == 0 ? format : string.Format(format, args));

        public void LogWarning(string format, params object[] args)
            => System.Diagnostics.Trace.TraceWarning(args.Length == 0 ? format : string.Format(format, args));

        public void LogError(Exception exception, string message = null)
            => System.Diagnostics.Trace.TraceError(message ?? exception?.ToString());
    }
}

namespace StyletIoC
{
    public interface IContainer
    {
        T Get<T>();
    }

    /// <summary>Serves StyletIoC's Get from Microsoft's DI provider.</summary>
    public class Container(IServiceProvider provider) : IContainer
    {
        public T Get<T>() => provider.GetRequiredService<T>();
    }
}
