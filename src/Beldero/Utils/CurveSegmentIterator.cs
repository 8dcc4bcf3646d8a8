/*
 * Slides a four-point window p0..p3 over a sequence, so each MoveNext call exposes the control
 * points of one curve segment, padding the ends by repeating points. For a,b,c,d the first call
 * gives a,a,b,c, the next gives a,b,c,d, and once the source ends one more call gives b,c,d,d
 * before MoveNext returns false.
 */
using System.Collections;
using System.Collections.Generic;

namespace Beldero.Utils
{
	//===============================

	public class CurveSegmentIterator<T>
	{
		public T p0, p1, p2, p3;
		bool next_segment = false;
		IEnumerator<T> enumerator;

		//===============================

		public CurveSegmentIterator(IEnumerable<T> enumerable)
		{
			enumerator = enumerable.GetEnumerator();
		}

		public CurveSegmentIterator(IEnumerator<T> enumerator)
		{
			this.enumerator = enumerator;
		}

		//===============================

		// gets as many data points as possible to be able to continue interpolation in case when data points ended
		public bool MoveNext()
		{
			var moved = enumerator.MoveNext();

			if (moved)
			{
				var p = enumerator.Current;

				if (next_segment)
				{
					p0 = p1;
					p1 = p2;
					p2 = p3;
					p3 = p;
				}
				else
				{
					p0 = p1 = p;

					if ((moved = enumerator.MoveNext()))
					{
						p2 = enumerator.Current;

						if ((moved = enumerator.MoveNext()))
						{
							p3 = enumerator.Current;
							next_segment = true;
						}
						else
							p3 = p2;
					}
					else
					{
						// With only one point, all four collapse onto it and false is returned, so
						// no segment is produced.
						p2 = p1 = p0;
						p3 = p1;
						return false;
					}
				}
			}
			else
			{
				if (!next_segment)
					return false;

				p0 = p1;
				p1 = p2;
				p2 = p3;
				next_segment = false;

				return true;
			}

			return true;
		}
	}
}
