/*
 * Runs a background process that hosts a server named by a command-line ID, with a tray icon and a
 * hidden console window on the GUI thread. Main checks for exactly three arguments and applies DPI
 * awareness before the application object exists. HandleStartup then sets up the thread pool, the
 * shared synchronization context, the UI culture, the console and the tray icon, and starts
 * StartServer on a background thread. StartServer wires the surrogate manager, service host and
 * object table together and starts the server. It signals the launching process through a named
 * semaphore and blocks until either a shutdown semaphore or the internal shutdown event fires.
 * Afterwards it stops the server and posts Shutdown back to the GUI thread, which ends Run, since
 * closing windows does not end an explicit-shutdown application.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Threading;
using System.Windows;
using Cynorix.ClrExtension.Common.ObjectManagement;
using Cynorix.ClrExtension.Common.Surrogate;
using Cynorix.ClrExtension.Common.Transporters;
using Cynorix.FrameComponent.Utilities;
using Drawing = System.Drawing;
using Forms = System.Windows.Forms;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    public sealed partial class App
    {
        private const Int32 MinWorkingThreads = 2;
        private const Int32 MinCompletionPortThreads = 2;

        /// <summary>
        /// UI culture parsed from the second argument; it is set before the server thread starts,
        /// and that thread copies it onto itself so resource strings there use the same language.
        /// </summary>
        internal CultureInfo CurrentUiCulture;
        /// <summary>
        /// Set by closing the console for real, by the tray Shut Down item or by a client
        /// disconnect; WaitForShutdown treats it the same as the external shutdown semaphore.
        /// </summary>
        private ManualResetEvent _internalShutdownSignal;
        /// <summary>
        /// GUI-thread synchronization context shared with the console and host windows, which use
        /// it to move work from other threads onto the GUI thread.
        /// </summary>
        internal static ISynchronizationContext SynchronizationContext;
        private ConsoleWindow _consoleWindow;
        private Forms.NotifyIcon _notifyIcon;

        [STAThread]
        public static void Main( String[] args )
        {
            // Expected order is server ID, UI culture name, DPI mode; any other count exits
            // without starting the application.
            if( args == null || args.Length != 3 )
            {
                return;
            }

            // DPI awareness is a process-wide setting, so it is applied here before any window
            // exists.
            SetDpiAwareness( args[ 2 ] );

            // With explicit shutdown the process keeps running while the console is hidden and no
            // window is open; StartServer posts Shutdown when the server ends.
            var app = new App { ShutdownMode = ShutdownMode.OnExplicitShutdown };
            app.InitializeComponent();
            app.Run();
        }

        private void HandleStartup( Object sender, StartupEventArgs args )
        {
            // These are the same three arguments Main checked: index 0 is the server ID and index
            // 1 the culture name.
            String[] commandLineArgs = args.Args;

            InitThreadPool();

            // Created and initialized on the GUI thread before any other thread can read the
            // shared static.
            var synchronizationContext = new Win32SynchronizationContext();
            synchronizationContext.Init();
            SynchronizationContext = synchronizationContext;

            _internalShutdownSignal = new ManualResetEvent( false );

            // A name matching the invariant culture's two-letter code is handled separately; any
            // other value goes to the CultureInfo constructor, which throws for an unknown name.
            CurrentUiCulture = commandLineArgs[ 1 ].Equals( CultureInfo.InvariantCulture.TwoLetterISOLanguageName ) ?
                                   new CultureInfo( String.Empty ) :
                                    new CultureInfo( commandLineArgs[ 1 ] );
            Thread.CurrentThread.CurrentUICulture = CurrentUiCulture;

            _consoleWindow = new ConsoleWindow();
            // The console normally only hides on close, so this fires once its force-shutdown menu
            // item has turned that off.
            _consoleWindow.FormClosed += ( s, e ) => _internalShutdownSignal.Set();
            _notifyIcon = new Forms.NotifyIcon
                              {
                                  Icon = Drawing.SystemIcons.Application,
                                  Text = HostProcess.Resources.NotifyIconText,
                                  ContextMenu = new Forms.ContextMenu( new[]
                                                                           {
                                                                               new Forms.MenuItem( HostProcess.Resources.ShowConsoleMenuCaption, ( s, e ) => _consoleWindow.Show() ),
                                                                               new Forms.MenuItem( HostProcess.Resources.ShutDownMenuCaption, ( s, e ) => _internalShutdownSignal.Set() )
                                                                           } ),
                                  Visible = true
                              };
            // Disposing the icon on exit removes it from the notification area.
            Exit += ( s, e ) => _notifyIcon.Dispose();

            var startServerThreadState = new StartServerThreadState
                                             {
                                                 ServerId = commandLineArgs[ 0 ],
                                                 MainGuiThread = Thread.CurrentThread
                                             };
            // A background thread cannot keep the process alive on its own; the GUI thread
            // reference in the state is handed to the surrogate manager.
            var serverThread = new Thread( StartServer )
                                   {
                                       Name = "CLR Extension Server Thread",
                                       IsBackground = true
                                   };
            serverThread.Start( startServerThreadState );
        }

        private static void SetDpiAwareness( String commandLineArg )
        {
            // Unrecognized values leave the DPI awareness untouched; IsDpiAware uses the older
            // system-wide call instead of the awareness enum.
            switch( commandLineArg )
            {
                case "IsDpiAware":
                    NativeMethods.SetProcessDPIAware();
                break;
                case "DpiUnaware":
                    NativeMethods.SetProcessDpiAwareness( NativeMethods.ProcessDpiAwareness.DpiUnaware );
                    break;
                case "SystemDpiAware":
                    NativeMethods.SetProcessDpiAwareness( NativeMethods.ProcessDpiAwareness.SystemDpiAware );
                    break;
                case "PerMonitorDpiAware":
                    NativeMethods.SetProcessDpiAwareness( NativeMethods.ProcessDpiAwareness.PerMonitorDpiAware );
                    break;
            }
        }

        private static void InitThreadPool()
        {
            ThreadPool.SetMinThreads( MinWorkingThreads, MinCompletionPortThreads );
        }

        [SuppressMessage( "Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes" )]
        private void StartServer( Object state )
        {
            var startServerThreadState = ( StartServerThreadState ) state;
            // Each thread has its own UI culture, so the startup culture is copied here for
            // resource lookups on the server thread.
            Thread.CurrentThread.CurrentUICulture = CurrentUiCulture;

            using( var surrogateManager = new SurrogateManager( startServerThreadState.MainGuiThread ) )
            using( var surrogateManagerServiceHost = new SurrogateManagerServiceHost( surrogateManager ) )
            {
                try
                {
                    // On the normal path the table is disposed before StopServer runs, so it is
                    // torn down while the host is still up.
                    using( var managedObjectTable = new ManagedObjectTable( surrogateManagerServiceHost ) )
                    {
                        // The manager receives the host and table before the console starts
                        // polling the table and before the server accepts clients.
                        surrogateManager.Setup( surrogateManagerServiceHost, managedObjectTable );
                        _consoleWindow.SetManagedObjectTable( managedObjectTable );

                        // A client disconnect ends the wait in WaitForShutdown just as the
                        // shutdown semaphore does.
                        surrogateManagerServiceHost.ClientDisconnected += () => _internalShutdownSignal.Set();

                        String serverId = startServerThreadState.ServerId;
                        surrogateManagerServiceHost.StartServer( serverId );

                        // The launcher is signalled only after StartServer returns; if the
                        // semaphore does not exist, OpenExisting throws, the catch below stops the
                        // server and the process shuts down.
                        NotifySurrogateProcessStarted( serverId );
                        WaitForShutdown( serverId );
                    }

                    surrogateManagerServiceHost.StopServer();
                }
                catch( Exception )
                {
                    // A failure during setup, notification or waiting still stops the server; the
                    // exception is not rethrown, so shutdown proceeds normally.
                    surrogateManagerServiceHost.StopServer();
                }
            }

            // Reached on both paths after the manager and host are disposed; Shutdown is handed to
            // the GUI thread because this method runs on the background thread.
            SynchronizationContext.Post( Shutdown );
        }

        private static void NotifySurrogateProcessStarted( String serverId )
        {
            // The name combines a prefix with the server ID, so each server instance has its own
            // semaphore; one release signals startup once.
            using( Semaphore semaphore = Semaphore.OpenExisting( IpcConstants.SurrogateProcessStartedPrefix + serverId ) )
            {
                semaphore.Release();
            }
        }

        private void WaitForShutdown( String serverId )
        {
            using( var semaphore = Semaphore.OpenExisting( IpcConstants.ShutdownSurrogateProcessPrefix + serverId ) )
            {
                try
                {
                    // Blocks until whichever comes first: a release of the external shutdown
                    // semaphore or the internal shutdown event.
                    WaitHandle.WaitAny( new WaitHandle[] { semaphore, _internalShutdownSignal } );
                    ConsoleWindow.WriteLine( HostProcess.Resources.ReceiveShutdownSignal );
                }
                catch( AbandonedMutexException )
                {
                    ConsoleWindow.WriteLine( HostProcess.Resources.ShutdownAbandoned );
                }
            }
        }

        /// <summary>
        /// Bundles both values into one object, since a parameterized thread start takes a single
        /// argument.
        /// </summary>
        private class StartServerThreadState
        {
            public String ServerId { get; set; }
            public Thread MainGuiThread { get; set; }
        }
    }
}
