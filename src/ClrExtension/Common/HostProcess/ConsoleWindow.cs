/*
 * Implements a log window that collects text lines from any thread and shows the objects of a
 * managed-object table as a tree. Static WriteLine overloads route to the most recently
 * constructed instance. Lines written before the form loads are buffered under a lock and replayed
 * in OnLoad, and later calls from other threads are posted to the GUI thread through
 * App.SynchronizationContext. Closing normally only hides the form, until the force-shutdown menu
 * item clears that flag. Once SetManagedObjectTable starts the timer, each tick refreshes the
 * tree: it marks the existing nodes, unmarks or adds those still in the table, and removes the
 * rest.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows.Forms;
using Cynorix.ClrExtension.Common.ObjectManagement;
using Cynorix.ClrExtension.Common.ObjectManagement.Interfaces;

namespace Cynorix.ClrExtension.Common.HostProcess
{
    public partial class ConsoleWindow : Form
    {
        /// <summary>
        /// Most recently constructed window; static WriteLine calls do nothing while it is null.
        /// </summary>
        private static ConsoleWindow _theInstance;
        /// <summary>
        /// Holds lines written before OnLoad and also serves as the lock guarding _loaded.
        /// </summary>
        private readonly List<String> _bufferedLines;
        private Boolean _loaded;
        private IManagedObjectTable _managedObjectTable;

        public ConsoleWindow()
        {
            InitializeComponent();
            _theInstance = this;
            _bufferedLines = new List<String>();

            _lblClrVersion.Text = String.Format( CultureInfo.InvariantCulture, Resources.ClrVersionTemplate, Environment.Version.ToString( 4 ) );

            OnlyHideOnClose = true;
        }

        #region Properties

        public Boolean OnlyHideOnClose
        {
            get;
            set;
        }

        #endregion

        protected override void OnLoad( EventArgs e )
        {
            // Setting _loaded under the lock means any later writer appends to the text box
            // instead of the buffer, so the buffer stops growing before it is replayed.
            ShowInTaskbar = false;
            lock( _bufferedLines )
            {
                _loaded = true;
            }

            // Replayed in the order written; these calls run on the GUI thread and see _loaded as
            // true, so they go straight to the text box.
            foreach( var text in _bufferedLines )
            {
                WriteLineInternal( text );
            }
        }

        protected override void OnClosing( CancelEventArgs e )
        {
            if( e == null )
            {
                throw new ArgumentNullException( "e" );
            }

            // Cancelling and hiding keeps the window reusable for the tray's Show item, and
            // FormClosed, which the application treats as a shutdown request, is not raised.
            if( OnlyHideOnClose )
            {
                e.Cancel = true;
                Hide();
            }
        }

        private void WriteLineInternal( Object text )
        {
            lock( _bufferedLines )
            {
                if( !_loaded )
                {
                    // Stored as strings; a null stays null and later becomes an empty line.
                    _bufferedLines.Add( text != null ? text.ToString() : null );
                    return;
                }
            }

            // A call from another thread re-enters this method on the GUI thread with the same
            // object, where the text box may be touched.
            if( InvokeRequired )
            {
                App.SynchronizationContext.Post( WriteLineInternal, text );
                return;
            }

            if( text != null )
            {
                _txtOutput.AppendText( text.ToString() );
            }
            // Null text yields just a line break, which is what the parameterless WriteLine
            // produces.
            _txtOutput.AppendText( Environment.NewLine );
        }

        public static void WriteLine()
        {
            if( _theInstance != null )
            {
                _theInstance.WriteLineInternal( null );
            }
        }

        public static void WriteLine( String text )
        {
            if( _theInstance != null )
            {
                _theInstance.WriteLineInternal( text );
            }
        }

        public static void WriteLine( String text, params Object[] args )
        {
            if( _theInstance != null )
            {
                // Formatted with the invariant culture, so numbers do not follow the UI culture; a
                // template that does not match args throws FormatException here.
                var formattedText = String.Format( CultureInfo.InvariantCulture, text, args );
                _theInstance.WriteLineInternal( formattedText );
            }
        }

        private void mnuForceShutdown_Click( Object sender, EventArgs e )
        {
            // Clearing the flag lets OnClosing allow the close, which raises FormClosed and sets
            // the application's shutdown signal.
            OnlyHideOnClose = false;
            Close();
        }

        internal void SetManagedObjectTable( IManagedObjectTable managedObjectTable )
        {
            _managedObjectTable = managedObjectTable;
            // Called from the server thread; the timer start is handed to the GUI thread, whose
            // message loop delivers the one-second ticks set in the designer.
            App.SynchronizationContext.Send( () => _refreshTreeTimer.Start() );
        }

        private void UpdateTree()
        {
            // Ticks that arrive before a table is set leave the tree unchanged.
            if( _managedObjectTable == null )
            {
                return;
            }

            ReadOnlyCollection<ManagedObject> managedObjects = _managedObjectTable.GetAllObjects();
            TreeNode remoteRoot = _managedItemsTree.Nodes[ "Proxies" ];
            TreeNode localRoot = _managedItemsTree.Nodes[ "LocalObjects" ];

            // Mark-and-sweep: every existing child starts marked, and AddToTree clears the mark
            // for objects still present and adds new ones. For example, nodes for A and B with a
            // table holding B and C leave A marked and B unmarked and add C, so only A is removed.
            foreach( ManagedObjectTreeNode treeNode in remoteRoot.Nodes )
            {
                treeNode.MarkedForDeletion = true;
            }

            foreach( ManagedObjectTreeNode treeNode in localRoot.Nodes )
            {
                treeNode.MarkedForDeletion = true;
            }

            foreach( ManagedObject managedObject in managedObjects )
            {
                // The two checks are separate, so an object matching both types would appear under
                // both roots.
                if( managedObject is ManagedRemoteObject )
                {
                    AddToTree( managedObject, remoteRoot );
                }

                if( managedObject is ManagedLocalObject )
                {
                    AddToTree( managedObject, localRoot );
                }
            }

            // Removals are collected first because removing nodes while enumerating a Nodes
            // collection would invalidate the enumeration.
            var treeNodesToRemove = new List<TreeNode>();

            foreach( ManagedObjectTreeNode treeNode in remoteRoot.Nodes )
            {
                if( treeNode.MarkedForDeletion )
                {
                    treeNodesToRemove.Add( treeNode );
                }
            }

            foreach( ManagedObjectTreeNode treeNode in localRoot.Nodes )
            {
                if( treeNode.MarkedForDeletion )
                {
                    treeNodesToRemove.Add( treeNode );
                }
            }

            foreach( TreeNode treeNode in treeNodesToRemove )
            {
                treeNode.Remove();
            }
        }

        /// <summary>
        /// Matches by reference Guid with a linear scan of the root's children, so each refresh
        /// costs about nodes times objects comparisons.
        /// </summary>
        private static void AddToTree( ManagedObject managedObject, TreeNode root )
        {
            Boolean found = false;

            foreach( ManagedObjectTreeNode treeNode in root.Nodes )
            {
                if( treeNode.Reference == managedObject.Reference.Id )
                {
                    treeNode.MarkedForDeletion = false;
                    found = true;
                    break;
                }
            }

            if( !found )
            {
                root.Nodes.Add( new ManagedObjectTreeNode( managedObject ) );
            }
        }

        [SuppressMessage( "Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods" )]
        private void mnuForceGarbageCollection_Click( Object sender, EventArgs e )
        {
            GC.Collect();
        }

        private void _refreshTreeTimer_Tick( Object sender, EventArgs e )
        {
            UpdateTree();
        }

        /// <summary>
        /// Tree node keyed by the object's reference Id and labelled with its implemented
        /// interface; it carries the mark flag used by UpdateTree's sweep.
        /// </summary>
        private class ManagedObjectTreeNode : TreeNode
        {
            public ManagedObjectTreeNode( ManagedObject managedObject )
            {
                Text = managedObject.Reference.ImplementedInterface;
                Reference = managedObject.Reference.Id;
                MarkedForDeletion = false;
            }

            public Guid Reference
            {
                get;
                private set;
            }

            public Boolean MarkedForDeletion
            {
                get;
                set;
            }
        }
    }
}
