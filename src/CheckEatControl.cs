/*
 * Decides whether two grid cells can be joined by a path of at most three straight segments that
 * crosses only empty cells, and returns that path's corner points. CheckEat tries the shapes in a
 * fixed order and returns the first that fits: straight along a row, straight along a column, one
 * bend, two bends inside the pair's bounding box, then two bends outside it. FindEat pairs one
 * cell with every other cell of equal keyIndex, and ExistEat runs FindEat over the whole board.
 * Several checks read MatrixItemControl.Instance.matrixItem rather than the matrixItem argument,
 * so both must hold the same board.
 */
using System;
using System.Collections;
using UnityEngine;

public static class CheckEatControl
{

	/// <summary>
	/// Returns an ArrayList of Point corners joining the pair, or null. One list, listAdd, is
	/// handed to every check: the straight checks return it untouched, holding just the two
	/// endpoints, while the bent checks clear and refill it. Neither the endpoints' cells nor their
	/// keyIndex are tested here; FindEat does the matching.
	/// </summary>
	public static ArrayList CheckEat(Item[,] matrixItem, PairPoint pair)
	{
		ArrayList listAdd = new ArrayList();
		listAdd.Add(pair.first);
		listAdd.Add(pair.second);

		//Kiểm tra nối thẳng ngang
		ArrayList listResultCheckLine = CheckLineFollowRow(matrixItem, pair, listAdd);
		if (listResultCheckLine != null)
		{
			Debug.Log("CheckEat CheckLineFollowRow");
			return listResultCheckLine;
		}

		//Kiểm tra nối thẳng dọc
		listResultCheckLine = CheckLineFollowColumn(matrixItem, pair, listAdd);
		if (listResultCheckLine != null)
		{
			Debug.Log("CheckEat CheckLineFollowColumn");
			return listResultCheckLine;
		}

		//Kiểm tra nối từ trái qua phải từ trên xuống dưới
		listResultCheckLine = CheckFollowRectangle(matrixItem, pair, listAdd);
		if (listResultCheckLine != null)
		{
			Debug.Log("CheckEat CheckFollowRectangle");
			LogDebugListEat(listResultCheckLine);
			return listResultCheckLine;
		}

		//Kiểm tra nối zigzac
		listResultCheckLine = CheckFollowZigZag(matrixItem, pair, listAdd);
		if (listResultCheckLine != null)
		{
			DEBUG.Log("CheckEat CheckFollowZigZag");
			LogDebugListEat(listResultCheckLine);
			return listResultCheckLine;
		}

		//Kiểm tra nối chữ u
		listResultCheckLine = CheckFollowU(matrixItem, pair, listAdd);
		if (listResultCheckLine != null)
		{
			DEBUG.Log("CheckEat CheckFollowU");
			LogDebugListEat(listResultCheckLine);
			return listResultCheckLine;
		}

		return null;
	}

	/// <summary>
	/// Kiểm tra nếu ăn được theo hàng ngang
	/// </summary>
	/// <returns></returns>
	private static ArrayList CheckLineFollowRow(Item[,] matrixItem, PairPoint pair, ArrayList list, bool checkPair = false)
	{
		// Needs a shared row and every cell strictly between the two columns empty. The endpoints
		// are skipped because they normally hold the items being matched, and the given list is
		// returned unchanged, so callers only test for null. Example: (3,2) and (3,6) test columns
		// 3, 4 and 5; for (3,4) and (3,5) the loop is empty and the check passes.
		if (pair.first.rowIndex != pair.second.rowIndex) return null;

		// checkPair also requires both endpoints empty on the singleton grid; the zigzag check
		// sets it when both ends are bend points rather than items.
		if (checkPair)
		{
			if (MatrixItemControl.Instance.matrixItem[pair.first.rowIndex, pair.first.columnIndex] != null)
			{
				return null;
			}

			if (MatrixItemControl.Instance.matrixItem[pair.second.rowIndex, pair.second.columnIndex] != null)
			{
				return null;
			}
		}

		int minIndex = Math.Min(pair.first.columnIndex, pair.second.columnIndex);
		int start = minIndex + 1;
		int max = Math.Max(pair.first.columnIndex, pair.second.columnIndex);
		int rowIndex = pair.first.rowIndex;
		for (int columnIndex = start; columnIndex < max; columnIndex++)
		{
			Item item = matrixItem[rowIndex, columnIndex];
			if (item != null) return null;
		}

		return list;
	}

	/// <summary>
	/// Kiểm tra nếu ăn được theo hàng dọc
	/// </summary>
	/// <returns></returns>
	private static ArrayList CheckLineFollowColumn(Item[,] matrixItem, PairPoint pair, ArrayList list, bool checkPair = false)
	{
		// Column version of the row check: rows strictly between must be empty, so (1,5) and (4,5)
		// test rows 2 and 3.
		if (pair.first.columnIndex != pair.second.columnIndex) return null;

		if (checkPair)
		{
			if (MatrixItemControl.Instance.matrixItem[pair.first.rowIndex, pair.first.columnIndex] != null)
			{
				return null;
			}

			if (MatrixItemControl.Instance.matrixItem[pair.second.rowIndex, pair.second.columnIndex] != null)
			{
				return null;
			}
		}

		int minIndex = Math.Min(pair.first.rowIndex, pair.second.rowIndex);
		int start = minIndex + 1;
		int max = Math.Max(pair.first.rowIndex, pair.second.rowIndex);
		int columnIndex = pair.first.columnIndex;
		for (int rowIndex = start; rowIndex < max; rowIndex++)
		{
			Item item = matrixItem[rowIndex, columnIndex];
			if (item != null) return null;
		}

		return list;
	}

	/// <summary>
	/// Kiểm tra nếu ăn được theo mô hình chữ nhật
	/// </summary>
	/// <returns></returns>
	private static ArrayList CheckFollowRectangle(Item[,] matrixItem, PairPoint pair, ArrayList list)
	{
		// One bend only, so pairs sharing a row or column are left to the straight checks. The
		// bend is one of the rectangle's two other corners, and that cell must itself be empty
		// because the line checks skip endpoints.
		if (pair.first.rowIndex == pair.second.rowIndex) return null;
		if (pair.first.columnIndex == pair.second.columnIndex) return null;

		// itemMin has the smaller column and itemMax the larger; neither is null since equal rows
		// and columns were rejected above.
		PairPoint pairMinMax = FindMinMaxOfRectangle(pair);

		Point itemMin = pairMinMax.first;
		Point itemMax = pairMinMax.second;

		// Example: itemMin (2,1) and itemMax (5,4) give p1 = (5,1) and p2 = (2,4).
		PairPoint pairOfRect = FindPairPointOfRectangle(pair, pairMinMax);
		Point p1 = pairOfRect.first;
		Point p2 = pairOfRect.second;

		//Nếu check được theo hàng
		if (matrixItem[p1.rowIndex, p1.columnIndex] == null
			&& CheckLineFollowColumn(matrixItem, new PairPoint(itemMin, p1), new ArrayList()) != null
			&& CheckLineFollowRow(matrixItem, new PairPoint(p1, itemMax), new ArrayList()) != null)
		{
			// The result reads itemMin, bend, itemMax, which can reverse the order the pair came
			// in.
			list.Clear();
			list.Add(itemMin);
			list.Add(p1);
			list.Add(itemMax);
			return list;
		}

		//Nếu check được theo dọc
		if (matrixItem[p2.rowIndex, p2.columnIndex] == null 
			&& CheckLineFollowRow(matrixItem, new PairPoint(itemMin, p2), new ArrayList()) != null
			&& CheckLineFollowColumn(matrixItem, new PairPoint(p2, itemMax), new ArrayList()) != null)
		{
			list.Clear();
			list.Add(itemMin);
			list.Add(p2);
			list.Add(itemMax);
			return list;
		}

		return null;
	}

	/// <summary>
	/// Kiểm tra nếu ăn được theo mô hình kiểu zigzac
	/// </summary>
	/// <returns></returns>
	private static ArrayList CheckFollowZigZag(Item[,] matrixItem, PairPoint pair, ArrayList list)
	{
		// Two bends with the middle segment inside the bounding rectangle: the first loop tries
		// vertical middle segments, the second horizontal ones.
		if (pair.first.rowIndex == pair.second.rowIndex) return null;
		if (pair.first.columnIndex == pair.second.columnIndex) return null;

		PairPoint pairMinMax = FindMinMaxOfRectangle(pair);

		Point itemMin = pairMinMax.first;
		Point itemMax = pairMinMax.second;

		PairPoint pairOfRect = FindPairPointOfRectangle(pair, pairMinMax);
		Point p1 = pairOfRect.first;
		Point p2 = pairOfRect.second;



		//Kiểm tra từ trái qua phải
		for (int p1Index = itemMin.columnIndex + 1; p1Index < itemMax.columnIndex; p1Index++)
		{
			if (MatrixItemControl.Instance.matrixItem[itemMin.rowIndex, p1Index] == null)
			{
				ArrayList result1 = CheckLineFollowColumn(matrixItem, new PairPoint(new Point(itemMin.rowIndex, p1Index), new Point(itemMax.rowIndex, p1Index)), new ArrayList(), true);

				if (result1 != null)
				{
					ArrayList result2 = CheckLineFollowRow(matrixItem, new PairPoint(new Point(itemMax.rowIndex, p1Index), new Point(itemMax.rowIndex, itemMax.columnIndex)), new ArrayList(), false);

					if (result2 != null)
					{
						list.Clear();
						list.Add(itemMin);
						list.Add(new Point(itemMin.rowIndex, p1Index));
						list.Add(new Point(itemMax.rowIndex, p1Index));
						list.Add(itemMax);
						return list;
					}
				}
			}
			else
			{
				break;
			}
		}


		//Kiểm tra từ trên xuống dưới
		int startIndex = itemMin.rowIndex;
		if (startIndex > p1.rowIndex) startIndex = p1.rowIndex;
		int endIndex = itemMax.rowIndex;
		if (endIndex < p2.rowIndex) endIndex = p2.rowIndex;
		DEBUG.Log("TEST", "rowIndex = " + startIndex);
		DEBUG.Log("TEST", "rowMax = " + startIndex);
		startIndex += 1;
		for (int rowIndex = startIndex; rowIndex < endIndex; rowIndex++)
		{
			DEBUG.Log("TEST", "rowIndex next = " + rowIndex);
			Point point1 = new Point(rowIndex, itemMin.columnIndex);
			ArrayList result1 = CheckLineFollowColumn(matrixItem, new PairPoint(point1, itemMin), new ArrayList());
			// The first bend must be empty itself, since the column check skips endpoints.
			if (result1 != null && MatrixItemControl.Instance.matrixItem[point1.rowIndex, point1.columnIndex] == null)
			{
				DEBUG.Log("TEST", string.Format("CheckLineFollowColumn p1 = {0} \t itemMin = {1}", point1, itemMin));
				ArrayList result2 = CheckLineFollowRow(matrixItem, new PairPoint(new Point(rowIndex, itemMin.columnIndex), new Point(rowIndex, itemMax.columnIndex)), new ArrayList(), true);
				if (result2 != null)
				{
					Point point2 = new Point(rowIndex, itemMax.columnIndex);
					ArrayList result3 = CheckLineFollowColumn(matrixItem, new PairPoint(point2, itemMax), new ArrayList());
					if (result3 != null && MatrixItemControl.Instance.matrixItem[point2.rowIndex, point2.columnIndex] == null)
					{
						list.Clear();
						list.Add(itemMin);
						list.Add(new Point(rowIndex, itemMin.columnIndex));
						list.Add(new Point(rowIndex, itemMax.columnIndex));
						list.Add(itemMax);
						return list;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Kiểm tra nếu ăn được theo mô hình chữ U
	/// </summary>
	/// <returns></returns>
	private static ArrayList CheckFollowU(Item[,] matrixItem, PairPoint pair, ArrayList list)
	{
		// Two bends with the middle segment outside the bounding rectangle, scanning outward in
		// four directions until the grid edge: toward higher rows, toward row 0, toward higher
		// columns, toward column 0. Each scan stops at the first line where either leg is blocked,
		// since both legs must pass every cell before it.
		DEBUG.Log("Start CheckEat CheckFollowU");

		//Tìm điểm có dòng nhỏ nhất
		pair = FindMinRow (pair);
		// item is the cell in first's column at second's row, from which the first scan starts.
		Point item = new Point (pair.second.rowIndex, pair.first.columnIndex);
		bool checkColumn = false;

		// With a shared row, item is pair.first itself and holds an item, so checkColumn lets the
		// corner and leg tests pass.
		if (pair.first.rowIndex == pair.second.rowIndex)
		{
			checkColumn = true;
		}

		if (MatrixItemControl.Instance.matrixItem [item.rowIndex, item.columnIndex] == null || checkColumn) //Piece is empty
		{
			if (CheckLineFollowColumn (matrixItem, new PairPoint (item, pair.first), new ArrayList ()) != null || checkColumn) {
				// Kiểm tra từ trên xuống dưới
				for (int i = item.rowIndex + 1; i < GameConfig.Instance.TotalRow; i++) {
					if (MatrixItemControl.Instance.matrixItem [i, item.columnIndex] == null
					    && MatrixItemControl.Instance.matrixItem [i, pair.second.columnIndex] == null) { //Check null
						Point pFirst = new Point (i, item.columnIndex);
						Point pSecond = new Point (i, pair.second.columnIndex);

						if (CheckLineFollowRow (matrixItem, new PairPoint (pFirst, pSecond), new ArrayList ()) != null) {
							list.Clear ();
							list.Add (pair.first);
							list.Add (pFirst);
							list.Add (pSecond);
							list.Add (pair.second);
							DEBUG.Log ("CheckFollowU", "Check tu tren xuong duoi");
							return list;
						}
					} else {
						break;
					}
				}
			}
		}			

		// Mirror case: the corner sits in second's column at first's row, and the scan runs toward
		// row 0.
		item = new Point (pair.first.rowIndex, pair.second.columnIndex);
		if (MatrixItemControl.Instance.matrixItem [item.rowIndex, item.columnIndex] == null || checkColumn) { //Piece is empty
			if (CheckLineFollowColumn (matrixItem, new PairPoint (item, pair.second), new ArrayList ()) != null || checkColumn) {
				// Kiểm tra từ dưới lên trên
				for (int i = item.rowIndex - 1; i > -1; i--) {
					if (MatrixItemControl.Instance.matrixItem [i, item.columnIndex] == null
					    && MatrixItemControl.Instance.matrixItem [i, pair.first.columnIndex] == null) { //Check null
						Point pFirst = new Point (i, item.columnIndex);
						Point pSecond = new Point (i, pair.first.columnIndex);

						if (CheckLineFollowRow (matrixItem, new PairPoint (pFirst, pSecond), new ArrayList ()) != null) {
							list.Clear ();
							list.Add (pair.first);
							list.Add (pSecond);
							list.Add (pFirst);
							list.Add (pair.second);
							DEBUG.Log ("CheckFollowU", "Check tu duoi len tren");
							return list;
						}
					} else {
						break;
					}
				}
			}
		}


		//Tìm điểm có cột nhỏ nhất
		pair = FindMinColumn (pair);
		checkColumn = false;
		if (pair.first.columnIndex == pair.second.columnIndex)
		{
			checkColumn = true;
		}

		item = new Point (pair.first.rowIndex, pair.second.columnIndex);
		if (MatrixItemControl.Instance.matrixItem [item.rowIndex, item.columnIndex] == null || checkColumn) { //Piece is empty
			DEBUG.Log("AAA", "a1");
			if (CheckLineFollowRow (matrixItem, new PairPoint (item, pair.first), new ArrayList ()) != null || checkColumn) {
				DEBUG.Log("AAA", "a2");
				// Kiểm tra từ trái sang phải
				for (int i = item.columnIndex + 1; i < GameConfig.Instance.TotalColumn; i++) {
					if (MatrixItemControl.Instance.matrixItem [item.rowIndex, i] == null
					    && MatrixItemControl.Instance.matrixItem [pair.second.rowIndex, i] == null) { //Check null
						DEBUG.Log("AAA", "a3");
						Point pFirst = new Point (item.rowIndex, i);
						Point pSecond = new Point (pair.second.rowIndex, i);

						if (CheckLineFollowColumn (matrixItem, new PairPoint (pFirst, pSecond), new ArrayList ()) != null) {
							list.Clear ();
							list.Add (pair.first);
							list.Add (pFirst);
							list.Add (pSecond);
							list.Add (pair.second);
							DEBUG.Log ("CheckFollowU", "Check trai sang phai");
							return list;
						}
					} else {
						break;
					}
				}
			}
		}

		item = new Point (pair.second.rowIndex, pair.first.columnIndex);
		if (MatrixItemControl.Instance.matrixItem [item.rowIndex, item.columnIndex] == null || checkColumn) { //Piece is empty
			if (CheckLineFollowRow (matrixItem, new PairPoint (item, pair.second), new ArrayList ()) != null || checkColumn) {
				// Kiểm tra từ phải sang trái
				for (int i = item.columnIndex - 1; i > -1; i--) {
					if (MatrixItemControl.Instance.matrixItem [item.rowIndex, i] == null
					    && MatrixItemControl.Instance.matrixItem [pair.first.rowIndex, i] == null) { //Check null
						Point pFirst = new Point (item.rowIndex, i);
						Point pSecond = new Point (pair.first.rowIndex, i);

						if (CheckLineFollowColumn (matrixItem, new PairPoint (pFirst, pSecond), new ArrayList ()) != null) {
							list.Clear ();
							list.Add (pair.first);
							list.Add (pSecond);
							list.Add (pFirst);
							list.Add (pair.second);
							DEBUG.Log ("CheckFollowU", "Check phai qua trai");
							return list;
						}
					} else {
						break;
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Tìm mẫu tin tồn tại có thể ăn với nó (bao gồm luôn boss, train đã spawn)
	/// </summary>
	/// <returns></returns>
	public static ArrayList ExistEat(Item[,] matrixItem)
	{
		// Tries every occupied cell in row-major order and returns the first path found, or null
		// when no pair on the board can be joined. Each matching pair can be tried from both ends.
		for (int rowIndex = 0; rowIndex < GameConfig.Instance.TotalRow; rowIndex++)
		{
			for (int columnIndex = 0; columnIndex < GameConfig.Instance.TotalColumn; columnIndex++)
			{
				if (MatrixItemControl.Instance.matrixItem[rowIndex, columnIndex] != null)
				{
					ArrayList resultListFindEat = FindEat(matrixItem, new Point(rowIndex, columnIndex));

					if (resultListFindEat != null)
					{
						return resultListFindEat;
					}
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Tìm item có thể ăn được với node này (bao gồm luôn boss, train đã spawn)
	/// </summary>
	/// <returns></returns>
	public static ArrayList FindEat(Item[,] matrixItem, Point point)
	{
		//Get curItem Selected To Check
		Item curItem = MatrixItemControl.Instance.matrixItem[point.rowIndex, point.columnIndex];

		//Explorer array
		for (int rowIndex = 0; rowIndex < GameConfig.Instance.TotalRow; rowIndex++)
		{
			// point must hold an item, because its keyIndex is compared against every other
			// occupied cell; the first cell, in row-major order, with a path from CheckEat wins.
			for (int columnIndex = 0; columnIndex < GameConfig.Instance.TotalColumn; columnIndex++)
			{
				//Bỏ qua chính nó
				if (rowIndex == point.rowIndex && columnIndex == point.columnIndex) continue;

				//Lấy ra item hiện tại theo rowIndex, columnIndex thay đổi
				Item ivar = MatrixItemControl.Instance.matrixItem[rowIndex, columnIndex];

				//Check null
				if (ivar == null) continue;

				//So sánh 2 item như nhau hay không
				if (curItem.keyIndex == ivar.keyIndex)
				{
					// point goes first, so straight paths start at it; bent paths come back
					// ordered by column.
					ArrayList resultCheckEat = CheckEat(matrixItem, new PairPoint(point, new Point(rowIndex, columnIndex)));

					//Tìm ra item để ăn
					if (resultCheckEat != null)
					{
						//Return list result
						return resultCheckEat;
					}
				}

			}
		}

		//Can't not found Item Eat Candy Eat Boss, Eat Train
		return null;
	}


	/// <summary>
	/// Find Pair Point of Rectangle
	/// </summary>
	private static PairPoint FindPairPointOfRectangle(PairPoint pair, PairPoint pairMinMax)
	{
		// p1 takes the max point's row and the min point's column, p2 the min point's row and the
		// max point's column.
		Point p1 = new Point();
		Point p2 = new Point();

		p1.rowIndex = pairMinMax.second.rowIndex; 
		p1.columnIndex = pairMinMax.first.columnIndex;

		p2.rowIndex = pairMinMax.first.rowIndex;
		p2.columnIndex = pairMinMax.second.columnIndex;

		return new PairPoint(p1, p2);
	}

	/// <summary>
	/// Find Min/Max Node Of Rectangle
	/// </summary>
	private static PairPoint FindMinMaxOfRectangle(PairPoint pair)
	{
		// item1 gets the smaller column and item2 the larger, whichever row is smaller. Example:
		// (5,1) and (2,4) match the third test, so item1 is (5,1). Points sharing a row or column
		// match no test and both come back null.
		Point item1 = null;
		Point item2 = null;
		if (pair.first.rowIndex < pair.second.rowIndex && pair.first.columnIndex < pair.second.columnIndex)
		{
			item1 = pair.first;
			item2 = pair.second;
			Debug.Log("CheckLineFollowRectangle TheMainDiagonal A");
		}

		if (pair.second.rowIndex < pair.first.rowIndex && pair.second.columnIndex < pair.first.columnIndex)
		{
			item1 = pair.second;
			item2 = pair.first;
			Debug.Log("CheckLineFollowRectangle TheMainDiagonal B");
		}

		if (pair.first.rowIndex > pair.second.rowIndex && pair.first.columnIndex < pair.second.columnIndex)
		{
			item1 = pair.first;
			item2 = pair.second;
			Debug.Log("CheckLineFollowRectangle DiagonalLine A");
		}

		if (pair.second.rowIndex > pair.first.rowIndex && pair.second.columnIndex < pair.first.columnIndex)
		{
			item1 = pair.second;
			item2 = pair.first;
			Debug.Log("CheckLineFollowRectangle DiagonalLine B");
		}

		return new PairPoint(item1, item2);
	}

	/// <summary>
	/// Puts the smaller column first, writing the swap into pairPoint's fields; on a tie the order
	/// is kept.
	/// </summary>
	public static PairPoint FindMinColumn(PairPoint pairPoint)
	{
		int min = pairPoint.first.columnIndex;
		if(min > pairPoint.second.columnIndex){
			Point swap = pairPoint.first;
			pairPoint.first = pairPoint.second;
			pairPoint.second = swap;
		}

		return pairPoint;
	}

	/// <summary>
	/// Same as FindMinColumn, comparing rows.
	/// </summary>
	public static PairPoint FindMinRow(PairPoint pairPoint)
	{
		int min = pairPoint.first.rowIndex;
		if(min > pairPoint.second.rowIndex){
			Point swap = pairPoint.first;
			pairPoint.first = pairPoint.second;
			pairPoint.second = swap;
		}

		return pairPoint;
	}

	/// <summary>
	/// Every element must be a Point, or the foreach cast throws.
	/// </summary>
	public static void LogDebugListEat(ArrayList list, string tagForLog = "ListEat")
	{
		foreach (Point p in list) {
			DEBUG.Log (tagForLog, p.ToString ());
		}
	}

}
