using System.Collections.Generic;

namespace Framework.Utilities
{
	/// <summary>
	/// Draws objects from columns: a column is picked at random, then its top object is pulled,
	/// so each column gives its objects in sequence. An emptied column is dropped.
	/// </summary>
	public class SequencialRandom<T>
	{
		private List<Column<T>> columns = new List<Column<T>>();

		/// <summary>
		/// When true, only columns added to the selection (ForceAddSelection) are drawn from.
		/// </summary>
		private bool drawFromSelectionOnly;

		public SequencialRandom(bool drawFromSelectionOnly)
		{
			this.drawFromSelectionOnly = drawFromSelectionOnly;
		}

		public void AddColumn(Column<T> column)
		{
			column.Index = columns.Count;
			column.OnEmptied += OnColumnEmptied;
			columns.Add(column);
		}

		/// <summary>
		/// Adds every column with this id to the selection.
		/// </summary>
		public void ForceAddSelection(SerializableGuid id)
		{
			for (int i = 0; i < columns.Count; i++)
			{
				if (columns[i].Id.Equals(id))
				{
					columns[i].IsSelected = true;
				}
			}
		}

		/// <summary>
		/// Pulls the top object of a random drawable column, or returns the default value when no
		/// column can be drawn from.
		/// </summary>
		public T PullObject()
		{
			List<Column<T>> drawable = new List<Column<T>>();

			for (int i = 0; i < columns.Count; i++)
			{
				if (columns[i].Count > 0 && (!drawFromSelectionOnly || columns[i].IsSelected))
				{
					drawable.Add(columns[i]);
				}
			}

			if (drawable.Count == 0)
			{
				return default(T);
			}

			return drawable[UnityEngine.Random.Range(0, drawable.Count)].Pull();
		}

		private void OnColumnEmptied(object sender, object column)
		{
			Column<T> emptied = column as Column<T>;
			emptied.OnEmptied -= OnColumnEmptied;
			columns.Remove(emptied);
		}
	}
}
