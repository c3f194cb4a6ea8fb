/*
 * Extends an observable collection with a bulk load that writes straight into the inner item list,
 * so no per-item change events fire during the load. Afterwards it raises two property
 * notifications and one Reset collection notification. The load either clears existing items first
 * or appends to them, and stops early when cancellation is requested.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;

public sealed class BulkObservableCollection<T0> : ObservableCollection<T0>
{
	public BulkObservableCollection()
	{
	}

	public BulkObservableCollection(List<T0> items)
		: base(items)
	{
	}

	public BulkObservableCollection(IEnumerable<T0> items)
		: base(items)
	{
	}

	public void LoadItems(IEnumerable<T0> items, LoadMode mode, CancellationToken cancellationToken)
	{
		if (items == null)
		{
			throw new ArgumentNullException(LocalizedStrings.GetString(1309276391));
		}
		// Throws if called from a CollectionChanged handler while more than one handler is
		// attached, so listeners never see the list change mid-notification.
		CheckReentrancy();
		if (mode == LoadMode.Replace)
		{
			base.Items.Clear();
			using (IEnumerator<T0> enumerator = items.GetEnumerator())
			{
				// Cancellation is checked only between items, so items already added stay; the
				// notifications below still fire after a cancelled load.
				while (enumerator.MoveNext() && !cancellationToken.IsCancellationRequested)
				{
					base.Items.Add(enumerator.Current);
				}
			}
			OnPropertyChanged(new PropertyChangedEventArgs(LocalizedStrings.GetString(1309276412)));
			OnPropertyChanged(new PropertyChangedEventArgs(LocalizedStrings.GetString(1309276360)));
			// Reset tells listeners to re-read the whole collection, since none of the adds above
			// announced themselves.
			OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
			return;
		}
		// A List argument is reused as is; any other sequence is copied in full first, so
		// cancellation cannot cut that enumeration short.
		List<T0> added = items as List<T0> ?? new List<T0>(items);
		using (List<T0>.Enumerator enumerator2 = added.GetEnumerator())
		{
			while (enumerator2.MoveNext() && !cancellationToken.IsCancellationRequested)
			{
				base.Items.Add(enumerator2.Current);
			}
		}
		OnPropertyChanged(new PropertyChangedEventArgs(LocalizedStrings.GetString(1309276412)));
		OnPropertyChanged(new PropertyChangedEventArgs(LocalizedStrings.GetString(1309276360)));
		OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
	}
}
