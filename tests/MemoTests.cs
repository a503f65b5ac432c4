/*
 * Checks the simulation memo and the separate sketch memo by driving pointer, click and type
 * commands through the console. Small helpers open the memo on Simulation, draw a stroke through
 * its midpoint, count strokes from a dump of the draw manager, and place a typed text box at
 * 500,700. The tests walk the memo bar's undo and redo buttons and check positions, sizes,
 * visibility, the dirty flag, and the prompt shown before the memo is lost. The sketch memo part
 * checks its texture pixels and its text boxes' move, edit, resize and clear.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The simulation memo, its history rules, and the sketch memo.</summary>
public class MemoTests : AppTest
{
	const string MemoPath = "Simulation/ImageManager/Content/Memo/";
	const string Bar = "Simulation/memoButtons/";
	const string Box = MemoPath + "TextMemo/MemoBox";

	/// <summary>The Simulation scene with the memo switched on by its button.</summary>
	Memo Open()
	{
		Run("scene Simulation", "wait", "click Simulation/MemoButton");
		return Object.FindObjectOfType<Memo>();
	}

	void Stroke(int x1, int y1, int x2, int y2)
	{
		// The drag through the midpoint gives each stroke three points; for example, 300,800 to
		// 400,900 passes 350,850.
		Run($"pointer down {x1} {y1}", $"pointer drag {(x1 + x2) / 2} {(y1 + y2) / 2}", $"pointer drag {x2} {y2}", $"pointer up {x2} {y2}");
	}

	/// <summary>The strokes shown.</summary>
	int Lines()
	{
		// Each shown stroke prints one "Line [line" entry in the dump, so the match count is the
		// stroke count.
		return Regex.Matches(Run("dump " + MemoPath + "DrawManager"), "Line \\[line").Count;
	}

	/// <summary>Text mode, a tap at 500,700 makes a box there, then text is typed into it.</summary>
	GameObject TypedBox(string text)
	{
		Run("click " + Bar + "Text", "pointer down 500 700", "pointer up 500 700", "type " + Box + " " + text);
		return host.Resolve(Box);
	}

	[Fact]
	public void MemoDrawsTypesAndMovesWithUndoAndRedo()
	{
		Memo memo = Open();
		Stroke(300, 800, 400, 900);
		// A tap with no drag adds no stroke, so one line remains.
		Run("pointer down 600 600", "pointer up 600 600");
		Assert.Equal(1, Lines());
		Transform box = TypedBox("메모").transform;
		// Dragging by 100,80 from where the box was grabbed moves it from 500,700 to 600,780.
		Run("pointer down 550 720 " + Box, "pointer drag 600 760", "pointer drag 650 800", "pointer up 650 800");
		Assert.Equal(new Vector3(600, 780, 0), box.position);
		Assert.Contains("undo [button]", Run("dump " + Bar));

		Run("click " + Bar + "undo");
		Assert.Equal(new Vector3(500, 700, 0), box.position);
		// Undo runs last first, so the move is followed by the box and then the stroke. With all
		// undone the memo is clean and only redo is enabled.
		Run("click " + Bar + "undo", "click " + Bar + "undo");
		Assert.False(box.gameObject.activeSelf);
		Assert.Equal(0, Lines());
		Assert.False(memo.IsDirty);
		string bar = Run("dump " + Bar);
		Assert.Contains("undo [button disabled]", bar);
		Assert.Contains("redo [button]", bar);

		// Three redos replay all three, and the box comes back with its text.
		Run("click " + Bar + "redo", "click " + Bar + "redo", "click " + Bar + "redo");
		Assert.Equal(1, Lines());
		Assert.Equal(new Vector3(600, 780, 0), box.position);
		Assert.Equal("메모", box.GetComponent<InputField>().text);
		Assert.Contains("redo [button disabled]", Run("dump " + Bar));
	}

	[Fact]
	public void EraseUndoRestoresEveryStrokeOfThePress()
	{
		Open();
		Stroke(300, 800, 400, 900);
		Stroke(300, 1000, 400, 1100);
		Stroke(100, 300, 200, 300);
		// The eraser runs along x 350 from y 850 to 1050 and crosses the midpoints of the first
		// two strokes, leaving the one at y 300; the repeated drags at one point add nothing.
		Run("click " + Bar + "Erase", "pointer down 350 850", "pointer drag 350 1050", "pointer drag 350 1050", "pointer drag 350 1050", "pointer drag 350 1050", "pointer up 350 1050");
		Assert.Equal(1, Lines());
		// One undo restores both erased strokes, since the whole press is one entry.
		Run("click " + Bar + "undo");
		Assert.Equal(3, Lines());
		Run("click " + Bar + "redo");
		Assert.Equal(1, Lines());
	}

	[Fact]
	public void HistoryDropsNoChangeKeepsWideningAndNewCommandClearsRedo()
	{
		Open();
		GameObject box = TypedBox("메모");
		// a tap that changes nothing is not recorded; a drag from the right edge widens the box
		Run("pointer down 550 720 " + Box, "pointer up 550 720");
		// Dragging 50 px from the right edge widens the box from 300 to 350 without moving its
		// position.
		Run("pointer down 780 720 " + Box, "pointer drag 830 720", "pointer up 830 720");
		RectTransform rt = (RectTransform)box.transform;
		Assert.Equal(350, rt.sizeDelta.x);
		Assert.Equal(new Vector3(500, 700, 0), rt.position);
		// Undo narrows it to 300 but keeps the box, showing the plain tap made no entry.
		Run("click " + Bar + "undo");
		Assert.Equal(300, rt.sizeDelta.x);
		Assert.True(box.activeSelf);
		Assert.Contains("redo [button]", Run("dump " + Bar));

		Run("click " + Bar + "Draw");
		Stroke(300, 800, 400, 900);
		// A new stroke after an undo empties the redo list.
		Assert.Contains("redo [button disabled]", Run("dump " + Bar));
		// Two undos remove the stroke and then the box.
		Run("click " + Bar + "undo", "click " + Bar + "undo");
		Assert.Equal(0, Lines());
		Assert.False(box.activeSelf);
	}

	[Fact]
	public void EmptiedBoxHidesOneFrameLaterAndTextBoxFollowsZoom()
	{
		Open();
		GameObject box = TypedBox("메모");
		// Emptying the text keeps the box shown until the next frame hides it.
		Assert.True(box.GetComponent<InputField>().TypeText(""));
		Assert.True(box.activeSelf);
		Run("frames 1");
		Assert.False(box.activeSelf);
		// Hiding the emptied box is itself an undoable entry.
		Assert.Contains("undo [button]", Run("dump " + Bar));

		// no box holds focus now, so a tap at 2x zoom makes a second box, twice as large
		Run("call SimulationTouchEventHandler.setZoomScale 2", "pointer down 300 400", "pointer up 300 400");
		// The second box is sibling [1], placed at the tap and scaled by the zoom of 2.
		Transform second = host.Resolve(Box + "[1]").transform;
		Assert.Equal(new Vector3(300, 400, 0), second.position);
		Assert.Equal(2, second.lossyScale.x);
	}

	[Fact]
	public void ProductChangeAsksOnlyWhenDirtyAndClearEmptiesTheMemo()
	{
		Memo memo = Open();
		Stroke(300, 800, 400, 900);
		// The stroke was undone, so the memo is clean and changing product shows no prompt.
		Run("click " + Bar + "undo", "click Simulation/_panelLeft/_parentList/ProductButton[1]");
		Assert.DoesNotContain("메모가 지워집니다", Run("dump"));

		Run("click " + Bar + "redo");
		GameObject box = TypedBox("메모");
		Run("click Simulation/_panelLeft/_parentList/ProductButton[1]");
		// A redone stroke plus a typed box make the memo dirty, so the change asks first.
		Assert.Contains("message: \"메모가 지워집니다. 이동하시겠습니까?\"", Run("dump"));
		Run("click Simulation/MessageBox/messageBoxObject/yesButton", "wait");
		Assert.Equal(0, Lines());
		// Yes destroys the box, and a destroyed Unity object compares equal to null.
		Assert.True(box == null);
		Assert.False(memo.IsMemoOn || memo.IsDirty);
		Assert.False(memo._memoToggleControl.GetComponent<UIPanelMove>()._isOpen);
		// The memo is switched off, its toggle panel closed, and the bar reset to Draw.
		Assert.Contains("Draw [on]", Run("dump " + Bar));
	}

	[Fact]
	public void SketchMemoDrawsErasesAndEditsBoxes()
	{
		const string SketchBox = "SketchMemo/SketchArea/memoContent/MemoTextBox";
		Run("scene SketchMemo", "click SketchMemo/openButton");
		Texture2D tex = host.Resolve("SketchMemo/SketchArea/memoImage").GetComponent<Image>().sprite.texture;
		// screen 400,850 is memo pixel 133,357 from the top
		Stroke(300, 800, 500, 900);
		// Texture rows count from the bottom, so 593 − 357 turns the row from the top into a
		// texture row; the pen leaves alpha 200 of 255.
		Assert.Equal(200, Mathf.RoundToInt(tex.GetPixel(133, 593 - 357).a * 255));
		Run("click SketchMemo/ButtonMenu/Draw");
		Stroke(350, 850, 450, 850);
		// After the Draw press, a stroke over the same pixel leaves it fully transparent.
		Assert.Equal(0, tex.GetPixel(133, 593 - 357).a);

		Run("click SketchMemo/ButtonMenu/CreateMemoBox");
		RectTransform rt = (RectTransform)host.Resolve(SketchBox).transform;
		// A new box starts with a default text.
		Assert.Equal("텍스트박스", rt.GetComponent<InputField>().text);
		// move mode: the box follows the pointer, which holds it by its middle
		Run("pointer down 500 50", "pointer drag 500 300", "pointer drag 600 400", "pointer up 600 400");
		Assert.Equal(new Vector3(450, 400, 0), rt.position);
		Run("click SketchMemo/ButtonMenu/SetMemoBoxEdit", "pointer down 500 390", "pointer up 500 390", "type " + SketchBox + " 안녕");
		Assert.Equal("안녕", rt.GetComponent<InputField>().text);
		// In edit mode a drag starting near the box's right side sets its width, here to 350.
		Run("pointer down 750 380", "pointer drag 700 380", "pointer drag 800 380", "pointer up 800 380");
		Assert.Equal(350, rt.sizeDelta.x);
		Run("pointer down 800 380", "pointer drag 500 380", "pointer up 500 380");
		// Dragging 300 px left from 350 would leave 50, but the width stays at 100.
		Assert.Equal(100, rt.sizeDelta.x);

		// The close button destroys the first box, and the two creations that follow add two new
		// boxes.
		Run("click " + SketchBox + "/closeButton", "click SketchMemo/ButtonMenu/CreateMemoBox", "click SketchMemo/ButtonMenu/CreateMemoBox");
		Assert.True(rt == null);
		Assert.Equal(2, Regex.Matches(Run("dump SketchMemo/SketchArea/memoContent"), "MemoTextBox").Count);
		// ClearMemoBox removes each box from the memo content.
		Run("click SketchMemo/ButtonMenu/ClearMemoBox");
		Assert.DoesNotContain("MemoTextBox", Run("dump SketchMemo/SketchArea/memoContent"));
	}
}
