/*
 * A ReactiveUI base for view models that gives them property change notification through
 * ReactiveObject.
 */
using CommunityToolkit.Mvvm.Input;
using ReactiveUI;

namespace RFCoordinator.ViewModels;

public class ViewModelBase : ReactiveObject
{
}
