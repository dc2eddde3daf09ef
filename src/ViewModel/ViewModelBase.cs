/*
 * Base class for view models that raises PropertyChanged on the UI thread. When called from
 * another thread, it queues the notification on the deployment dispatcher instead of raising it
 * directly.
 */
using System.ComponentModel;
using System.Windows.Threading;
using System.Windows;

namespace BingMapBrowser.ViewModel
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string prop)
        {
            if (PropertyChanged != null)
            {
            // Raises the event directly when there is no dispatcher, or when the caller is already
            // on the UI thread.
            if (Deployment.Current.Dispatcher == null || Deployment.Current.Dispatcher.CheckAccess())
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
            }
            else
            {
                Deployment.Current.Dispatcher.BeginInvoke(() =>
                {
                    // Subscribers may detach before the queued call runs, so the handler is
                    // checked again.
                    if (this.PropertyChanged != null)
                        this.PropertyChanged(this, new PropertyChangedEventArgs(prop));
                });
            }
            }
        }
    }
}
