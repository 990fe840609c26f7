namespace Brimeto.BRANELOR.GalneNix.CoralReef
{
    /// <summary>
    /// Event handler without sender or event args; raised through ProtectedEventHandlerHelper.Publish.
    /// </summary>
    public delegate void ProtectedEventHandler();

    public delegate void ProtectedEventHandler<T>(T arg);

    public delegate void ProtectedEventHandler<T1, T2>(T1 arg1, T2 arg2);

    /// <summary>
    /// Raises ProtectedEventHandlers safely: a handler with no subscriber is skipped. Called both as
    /// ProtectedEventHandlerHelper.Publish(handler, ...) and as handler.Publish(...).
    /// </summary>
    public static class ProtectedEventHandlerHelper
    {
        public static void Publish(this ProtectedEventHandler handler)
        {
            var h = handler;
            if (h != null)
            {
                h();
            }
        }

        public static void Publish<T>(this ProtectedEventHandler<T> handler, T arg)
        {
            var h = handler;
            if (h != null)
            {
                h(arg);
            }
        }

        public static void Publish<T1, T2>(this ProtectedEventHandler<T1, T2> handler, T1 arg1, T2 arg2)
        {
            var h = handler;
            if (h != null)
            {
                h(arg1, arg2);
            }
        }

        /// <summary>
        /// The form with the argument's type named as well, e.g. Publish&lt;IBase, IBase&gt;(h, data).
        /// TArg is only checked against T, so calls without type arguments bind to Publish&lt;T&gt;.
        /// </summary>
        public static void Publish<T, TArg>(ProtectedEventHandler<T> handler, T arg) where TArg : T
        {
            Publish(handler, arg);
        }

        public static void Publish<T1, T2, TArg1, TArg2>(ProtectedEventHandler<T1, T2> handler, T1 arg1, T2 arg2)
            where TArg1 : T1
            where TArg2 : T2
        {
            Publish(handler, arg1, arg2);
        }
    }
}
