using Dralavia.VSL;
using Game;
using Game.VSL;
using UnityEngine;
using Xunit;

public class VslGraphTests
{
	// Start → function AddAndDouble(3, 4) → Int To Bool → set variable Done → Timer (limit 2 s):
	// every second Elapsed * 10, at the limit a weighted colour → set variable Colour
	static readonly string GRAPH = VslXml.Graph(
		"1.Exec>2.Exec; 2.Exec>3.Exec; 2.Result>3.Int; 3.Exec>4.Set; 3.Bool>4.Value; 4.Exec>6.Start; 6.OnTimer>7.Exec; 6.Elapsed Time>7.Input1;"
		+ "6.OnTimeLimit>8.Exec; 8.Exec>9.Set; 8.RandomValue>9.Value",
		VslXml.Node(1, "Start", "", "o|Exec|Exec"),
		VslXml.Node(2, "Function", "functionName='AddAndDouble'", "i|Exec|Exec; i|Int|A|3; i|Int|B|4; o|Exec|Exec; o|Int|Result"),
		VslXml.Node(3, "Int To Bool", "", "i|Exec|Exec; i|Int|Int; o|Exec|Exec; o|Bool|Bool"),
		VslXml.Node(4, "Get-Set Bool", "variableName='Done'", "i|Exec|Get; i|Exec|Set; i|Bool|Value|False; o|Exec|Exec; o|Bool|Value"),
		VslXml.Node(5, "Bool Variable", "variableName='Done' serializeToSaveGame='True' initialValue='False'", ""),
		VslXml.Node(6, "Timer", "", "i|Exec|Start; i|Exec|Stop; i|Exec|Reset; i|Int|TimeLimit|2; o|Int|Elapsed Time; o|Bool|IsRunning;"
			+ "o|Exec|Start; o|Exec|Stop; o|Exec|Reset; o|Exec|OnTimer; o|Exec|OnTimeLimit"),
		VslXml.Node(7, "Math Int", "mathType='2'", "i|Exec|Exec; i|Int|Input1; i|Int|Input2|10; o|Exec|Exec; o|Int|Result"),
		VslXml.Node(8, "Weighted String Set", "", "i|Exec|Exec; i|String|Values|red:1,blue:3|m_InputValues; o|Exec|Exec; o|String|RandomValue||m_OutputValue"),
		VslXml.Node(9, "Get-Set String", "variableName='Colour'", "i|Exec|Get; i|Exec|Set; i|String|Value; o|Exec|Exec; o|String|Value"),
		VslXml.Node(10, "String Variable", "variableName='Colour' serializeToSaveGame='True' initialValue='none'", ""));

	static CCylanoNodeContainer Parse(string _xml)
	{
		CCylanoNodeContainer container = new CCylanoNodeContainer();
		container.ParseXML(new TextAsset(_xml));
		return container;
	}

	/// <summary>
	/// Each frame updates the graph and then steps the engine, which the timer's elapsed time
	/// depends on.
	/// </summary>
	static void Run(CVSLNodeContainer _container, int _frames)
	{
		for (int i = 0; i < _frames; i++)
		{
			_container.Update();
			EnginePlayer.Step();
		}
	}

	static string Text(CVSLNodeContainer _container, int _nodeId, string _raw)
	{
		return CNodeStringFormatter.GetFormattedText(_raw, (CVSLNode)_container.GetNode(_nodeId));
	}

	[Fact]
	public void GraphRunsItsFunctionVariablesTimerAndWeightedSetAndRestoresItsSavegameValues()
	{
		TestGame.Boot(30);
		CCylanoNodeContainer graph = Parse(GRAPH);
		graph.OnVSLStarted(true);
		Run(graph, 30);
		// (3 + 4) * 2 = 14, which Int To Bool turns into True. Colour is still its initial none,
		// and node 7 has not fired yet.
		Assert.Equal("14 True none 0", Text(graph, 2, "{Result} {var.Done} {var.Colour} ") + Text(graph, 7, "{Result}"));
		Assert.True(graph.GetNode<CTimerNode>().IsRunning);

		Run(graph, 120);
		// mathType 2 multiplies: at the 2 s limit, 2 * 10 = 20, and the timer stops.
		Assert.Equal("20", Text(graph, 7, "{Result}"));
		Assert.False(graph.GetNode<CTimerNode>().IsRunning);
		string colour = Text(graph, 2, "{var.Colour}");
		// The weights are red 1 and blue 3, so either can come out.
		Assert.Contains(colour, new[] { "red", "blue" });

		CSerializedQuest saved = new CSerializedQuest();
		graph.SerializeToSaveGame(saved);
		CCylanoNodeContainer loaded = Parse(GRAPH);
		// The save goes through JSON text and back, as a save file would.
		loaded.DeSerializeFromSaveGame(new CSerializedQuest(SimpleJSON.JSONNode.Parse(saved.ToJSON().ToString())));
		Assert.Equal("True " + colour, Text(loaded, 2, "{var.Done} {var.Colour}"));
		// The function's own container keeps its variable Called, which is saved and restored with
		// the graph.
		Assert.Equal("True", Text(((CFunctionNode)loaded.GetNode(2)).Container, 4, "{var.Called}"));
	}

	[Fact]
	public void MathAndLogicNodesComputeAndBranchAndAMissingFunctionIsRefused()
	{
		TestGame.Boot(30);
		CCylanoNodeContainer graph = Parse(VslXml.Graph(
			"1.Exec>2.Exec; 2.First>3.Exec; 3.Exec>4.Exec; 2.Second>5.Exec; 5.On True>6.Set; 5.On False>7.Set; 7.On Set>8.Exec; 6.Value>8.Condition;"
			+ "8.On True>6.Set; 8.On False>9.Exec; 7.Value>9.Bool",
			VslXml.Node(1, "Start", "", "o|Exec|Exec"),
			VslXml.Node(2, "Sequence", "", "i|Exec|Exec; o|Exec|First; o|Exec|Second"),
			VslXml.Node(3, "Math", "mathType='0'", "i|Exec|Exec; i|Float|Input1|1.5; i|Float|Input2|2; i|Float|Input3|0.5; o|Exec|Exec; o|Float|Result"),
			VslXml.Node(4, "Math Int", "mathType='3'", "i|Exec|Exec; i|Int|Input1|7; i|Int|Input2|2; o|Int|Result"),
			VslXml.Node(5, "String Comparer", "operatorType='NotEqual'", "i|Exec|Exec; i|String|Input A|x; i|String|Input B|x; o|Bool|Value; o|Exec|On True; o|Exec|On False"),
			VslXml.Node(6, "Flip Flop", "", "i|Exec|Set; i|Exec|Reset; o|Exec|On Set; o|Exec|On Reset; o|Bool|Value"),
			VslXml.Node(7, "Flip Flop", "", "i|Exec|Set; i|Exec|Reset; o|Exec|On Set; o|Exec|On Reset; o|Bool|Value"),
			VslXml.Node(8, "If", "", "i|Exec|Exec; i|Bool|Condition|False|m_InputValue; o|Exec|On True||m_OutputExecTrue; o|Exec|On False||m_OutputExecFalse"),
			VslXml.Node(9, "Bool To Int", "", "i|Exec|Exec; i|Bool|Bool; o|Int|Int")));
		graph.OnVSLStarted(true);
		// Two frames are enough for Start to run the whole chain.
		Run(graph, 2);

		// 1.5 + 2 + 0.5; 7 / 2; "x" != "x" is false → flip flop 7 → If(flip flop 6 unset) → false branch
		Assert.Equal("4 3 False False True 1", Text(graph, 3, "{Result} ") + Text(graph, 4, "{Result} ") + Text(graph, 5, "{Value} ")
			+ Text(graph, 6, "{Value} ") + Text(graph, 7, "{Value} ") + Text(graph, 9, "{Int}"));
		// A function that cannot be found fails the parse itself.
		Assert.Throws<System.Exception>(() => Parse(VslXml.Graph("", VslXml.Node(1, "Function", "functionName='Missing'", "i|Exec|Exec"))));
	}

	// the wait node listens while a dialog (here the main menu, named on its Additional Logics contact) is open and goes on when it ends
	[Fact]
	public void WaitForAllDialogsClosedGoesOnOnceTheLastDialogEnds()
	{
		Game.Menu.CDralaviaMenuScreen menu = MainMenuTests.BootToMenu();
		CCylanoNodeContainer graph = Parse(VslXml.Graph("1.Exec>2.Exec; 2.On All Dialogs Closed>3.Set",
			VslXml.Node(1, "Start", "", "o|Exec|Exec"),
			VslXml.Node(2, "Wait for All Dialogs Closed", "", "i|Exec|Exec; i|String|Additional Logics|Game.Menu.CDralaviaMenuScreen|m_InputAdditionalLogics; o|Exec|On All Dialogs Closed"),
			VslXml.Node(3, "Flip Flop", "", "i|Exec|Set; i|Exec|Reset; o|Exec|On Set; o|Exec|On Reset; o|Bool|Value")));
		graph.OnVSLStarted(true);
		Run(graph, 5);
		Assert.Equal("False", Text(graph, 3, "{Value}"));

		// Removing the menu logic closes the last dialog, so the wait node goes on.
		CLogicManager.Instance.RemoveLogic(menu);
		Run(graph, 5);
		Assert.Equal("True", Text(graph, 3, "{Value}"));
	}

	[Fact]
	public void RandomAndWeightedNodesDrawFromTheirRangeAndWeights()
	{
		TestGame.Boot(30);
		CCylanoNodeContainer graph = Parse(VslXml.Graph("1.Exec>2.Exec",
			VslXml.Node(1, "Random Int", "", "i|Exec|Exec; i|Int|Min|3|m_InputMin; i|Int|MaxExclusive|5|m_InputMax; o|Exec|Exec; o|Int|RandomValue||m_OutputValue"),
			VslXml.Node(2, "Weighted Int Set", "", "i|Exec|Exec; i|String|Values|1:1,2:3|m_InputValues; o|Int|RandomValue||m_OutputValue")));
		graph.OnVSLStarted(true);
		int[] randoms = new int[6], weighted = new int[3];
		for (int i = 0; i < 400; i++)
		{
			((CVSLNode)graph.GetNode(1)).OnUpdate();
			// The counters are indexed by the drawn value: 6 slots for 3 and 4, and 3 slots for 1
			// and 2.
			randoms[int.Parse(Text(graph, 1, "{RandomValue}"))]++;
			weighted[int.Parse(Text(graph, 2, "{RandomValue}"))]++;
		}
		// MaxExclusive 5 leaves only 3 and 4, each expected near 200 of 400.
		Assert.Equal(400, randoms[3] + randoms[4]);
		Assert.True(randoms[3] > 100 && randoms[4] > 100);
		Assert.Equal(400, weighted[1] + weighted[2]);
		// Weights 1 and 3 make value 2 come out about 3/4 of the time: 300 of 400, so 250 to 350.
		Assert.InRange(weighted[2], 250, 350);
	}

	[Fact]
	public void OnlyVariablesMarkedForTheSavegameAreSavedAndUnknownNodesAreSkippedOnLoad()
	{
		TestGame.Boot(30);
		string xml = VslXml.Graph("1.Exec>2.Set; 2.Exec>4.Set; 4.Exec>6.Exec",
			VslXml.Node(1, "Start", "", "o|Exec|Exec"),
			VslXml.Node(2, "Get-Set String", "variableName='Kept'", "i|Exec|Get; i|Exec|Set; i|String|Value|kept; o|Exec|Exec; o|String|Value"),
			VslXml.Node(3, "String Variable", "variableName='Kept' serializeToSaveGame='True' initialValue='a'", ""),
			VslXml.Node(4, "Get-Set String", "variableName='Lost'", "i|Exec|Get; i|Exec|Set; i|String|Value|lost; o|Exec|Exec; o|String|Value"),
			VslXml.Node(5, "String Variable", "variableName='Lost' serializeToSaveGame='False' initialValue='b'", ""),
			"<node type='Dralavia.VSL.CQuestStoredSumNode' id='6' name='Sum'>" + "<input factoryType='Exec Contact' name='Exec'/>"
				+ "<input factoryType='Float Contact' name='Value' defaultValue='2.5'/><input factoryType='Bool Contact' name='Add' defaultValue='True'/></node>");
		CCylanoNodeContainer graph = Parse(xml);
		graph.OnVSLStarted(true);
		// Starting alone does not mark the graph dirty. The first frame's variable sets do.
		Assert.False(graph.Dirty);
		Run(graph, 1);
		Assert.True(graph.Dirty);

		CSerializedQuest saved = new CSerializedQuest();
		graph.SerializeToSaveGame(saved);
		SimpleJSON.JSONNode json = saved.ToJSON();
		// Only node 3 (serializeToSaveGame True) and the stored-sum node 6 are saved. Node 5 is
		// not.
		Assert.Equal(new[] { "3", "6" }, json["n"].Keys);
		// A node id the graph does not have is added to the data so that it is skipped on load.
		json["n"]["99"]["v"] = "x";

		CCylanoNodeContainer loaded = Parse(xml);
		loaded.DeSerializeFromSaveGame(new CSerializedQuest(SimpleJSON.JSONNode.Parse(json.ToString())));
		// Kept is restored from the save, while Lost falls back to its initial b.
		Assert.Equal("kept b", Text(loaded, 2, "{var.Kept} {var.Lost}"));
		// One Exec with Add True sums 2.5.
		Assert.Equal(2.5f, loaded.GetNode<CQuestStoredSumNode>().Sum);
	}

	// data that names what the graph no longer has is skipped on load and the rest runs: a contact's node field,
	// links to a node id that is not in the graph or whose node failed to load, a link of an unknown factory
	[Fact]
	public void StaleContactsAndLinksAreSkippedOnLoad()
	{
		TestGame.Boot(30);
		// The links go to node 9, which does not exist, and to node 3, whose type cannot be
		// loaded.
		CCylanoNodeContainer graph = Parse(VslXml.Graph("1.Exec>2.Set; 1.Exec>3.Exec; 1.Exec>9.Exec; 1.Exec>4.Exec",
			VslXml.Node(1, "Start", "", "o|Exec|Exec"),
			VslXml.Node(2, "Flip Flop", "", "i|Exec|Set; i|Exec|Reset; o|Exec|On Set; o|Exec|On Reset; o|Bool|Value"),
			"<node type='Nowhere.CGoneNode' id='3' name='Gone'><input factoryType='Exec Contact' name='Exec'/></node>",
			VslXml.Node(4, "Math Int", "mathType='0'", "i|Exec|Exec; i|Int|Input1|7|m_Gone; i|Int|Input2|2; o|Int|Result"))
			.Replace("</links>", "<link factoryType='OldLink' fromNodeID='1' outputName='Exec' toNodeID='2' inputName='Reset'/></links>"));
		graph.OnVSLStarted(true);
		Run(graph, 2);
		// Only 1→2.Set and 1→4.Exec remain. The links to 3 and 9 and the OldLink are dropped.
		Assert.Equal(2, graph.Links.Count);
		// The unknown field m_Gone is skipped, but the default 7 still applies: 7 + 2 = 9.
		Assert.Equal("True 9", Text(graph, 2, "{Value} ") + Text(graph, 4, "{Result}"));
	}

	// an int division by zero (second or an extra input) gives 0 instead of stopping the graph's update
	[Fact]
	public void IntMathDividedByZeroGivesZero()
	{
		TestGame.Boot(30);
		CCylanoNodeContainer graph = Parse(VslXml.Graph("1.Exec>2.Exec; 2.Exec>3.Exec",
			VslXml.Node(1, "Start", "", "o|Exec|Exec"),
			VslXml.Node(2, "Math Int", "mathType='3'", "i|Exec|Exec; i|Int|Input1|7; i|Int|Input2|0; o|Exec|Exec; o|Int|Result"),
			VslXml.Node(3, "Math Int", "mathType='3'", "i|Exec|Exec; i|Int|Input1|7; i|Int|Input2|2; i|Int|Input3|0; o|Int|Result")));
		graph.OnVSLStarted(true);
		Run(graph, 2);
		// 7 / 0 and 7 / 2 / 0 both give 0.
		Assert.Equal("0 0", Text(graph, 2, "{Result} ") + Text(graph, 3, "{Result}"));
	}
}
