// Stand-in for the Android namespaces of Mono.Android that the binding's type registration imports;
// it uses none of their types, so they are empty.
namespace Android { }
namespace Android.App { }
namespace Android.Content { }
namespace Android.Graphics { }
namespace Android.Graphics.Drawables { }
namespace Android.Hardware { }
namespace Android.OS { }
namespace Android.Runtime { }
namespace Android.Views { }
namespace Android.Views.Accessibility { }
namespace Android.Widget { }
