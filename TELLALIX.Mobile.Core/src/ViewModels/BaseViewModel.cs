/*
 * Gives every screen one close command, a wrapper around MvvmCross navigation, and sync and async
 * internet checks that resolve IToolService from the container on each call. Subclasses override
 * DoCloseCommand or the checks to change that behavior. Dispose does nothing here, and subclasses
 * can override it.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using TELLALIX.Mobile.Core.ServiceLayer.PlatformSpecific;
using TELLALIX.Mobile.Core.Utility.Extensions;
using Cirrious.MvvmCross.ViewModels;

namespace TELLALIX.Mobile.Core.ViewModels
{
    /// <summary>
    /// Base of every screen: navigation, closing and the internet check through <c>IToolService</c>.
    /// </summary>
    public abstract class BaseViewModel : MvxViewModel, IDisposable
    {
        private readonly ICommand _closeCommand;

        protected BaseViewModel()
        {
            // The command is built once and calls the virtual DoCloseCommand, so an override in a
            // subclass also changes what CloseCommand does.
            _closeCommand = new MvxCommand(DoCloseCommand);
        }

        public ICommand CloseCommand
        {
            get { return _closeCommand; }
        }

        protected virtual void DoCloseCommand()
        {
            Close(this);
        }

        /// <summary>
        /// The parameter object's property names become the Init arguments of the target screen.
        /// </summary>
        protected bool DoShowViewModel<TViewModel>(object parameterValuesObject = null)
            where TViewModel : IMvxViewModel
        {
            return ShowViewModel<TViewModel>(parameterValuesObject);
        }

        /// <summary>
        /// Resolves the service on each call instead of keeping a field.
        /// </summary>
        protected virtual bool IsInternetConnectionAvailable()
        {
            return ContainerExtensions.Resolve<IToolService>().IsInternetAvailable();
        }

        protected virtual Task<bool> IsInternetConnectionAvailableAsync()
        {
            return ContainerExtensions.Resolve<IToolService>().IsInternetAvailableAsync();
        }

        public virtual void Dispose()
        {
        }
    }
}
