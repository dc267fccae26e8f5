/*
 * Drives the tile calculator through the Player's text commands, then reads labels back with Text
 * and input fields with Value. Each test starts by opening the calculator from the More window.
 * From there it types into fields, clicks keypad buttons or presses keys. Together the tests cover
 * the tile count and total price, how focus moves between fields, the input rules and the rounding
 * and range limits of the results.
 */
using UIFrameWork;
using Xunit;

namespace Tests
{
    // The tile calculator, opened from the 16:9 More window's Calculator_Button, typed into and keyed on its keypad.
    public class CalculatorJobTests : MoreWindowsTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test starts from a freshly opened
        /// calculator with empty fields.
        /// </summary>
        public CalculatorJobTests()
        {
            StartLoggedIn();
            WindowManager.Instance.CreatWindow(WindowID.WindowID_More);
            Player.Do("wait");
            Player.Do("click Calculator_Button");
        }

        void Type(string input, string text)
        {
            Player.Do("type " + input + " " + text);
        }

        [Fact]
        public void TileCountAndTotalPriceComeFromRoomTileWastageAndPrice()
        {
            Type("RoomLength_Input", "4");
            Type("RoomWidth_Input", "3");
            Type("TileLength_Input", "600");
            Type("TileWidth_Input", "600");
            Type("Wastage_Input", "10");
            // 12 m² / 0.36 m² = 33.3 tiles, / (1 - 10%) = 37.04, rounded up.
            Assert.Equal("38", Text("BrickAmount_Label"));
            Assert.Equal("0", Text("TotalPrice_Label"));
            Type("Price_Input", "50");
            // 38 tiles at 50 each.
            Assert.Equal("1900", Text("TotalPrice_Label"));
        }

        // A typed size is corrected from the keyboard: Backspace takes its last digit and the count follows.
        [Fact]
        public void BackspaceCorrectsATypedField()
        {
            Type("RoomWidth_Input", "3");
            Type("TileLength_Input", "1000");
            Type("TileWidth_Input", "1000");
            Type("Wastage_Input", "0");
            // Room length is typed last, so Backspace acts on it and turns "45" into "4".
            Type("RoomLength_Input", "45");
            Player.Do("key Backspace");
            // 4 m x 3 m of 1 m² tiles.
            Assert.Equal("12", Text("BrickAmount_Label"));
        }

        [Fact]
        public void KeypadWritesIntoTheFocusedFieldAndEnterAndArrowsMoveRoundTheSix()
        {
            Player.Do("click Nine_Button");
            // With no field focused, the keypad digit lands nowhere.
            Assert.Equal("", Value("RoomLength_Input"));
            Assert.Equal("", Value("Price_Input"));
            Player.Do("click Price_Input");
            Player.Do("click One_Button");
            Player.Do("click Two_Button");
            Player.Do("click Point_Button");
            Player.Do("click Five_Button");
            Player.Do("click Delete_Button");
            // Delete removes only the last character, the 5.
            Assert.Equal("12.", Value("Price_Input"));
            Player.Do("click Enter_Button");
            Player.Do("click Three_Button");
            // Enter moves focus from Price round to Room length, so the keypad's 3 goes there.
            Assert.Equal("3", Value("RoomLength_Input"));
            Player.Do("key UpArrow");
            Player.Do("click Six_Button");
            // UpArrow moves focus back from Room length to Price.
            Assert.Equal("12.6", Value("Price_Input"));
            Player.Do("key Tab");
            Player.Do("key DownArrow");
            Player.Do("click Seven_Button");
            // From Price, Tab and then DownArrow leave focus two fields on, on Room width.
            Assert.Equal("7", Value("RoomWidth_Input"));
        }

        [Fact]
        public void LeadingZerosAreRefusedALeadingPointGetsAZeroAndWastageStopsAtFifty()
        {
            Type("RoomLength_Input", "05");
            // A number that starts with 0 followed by a digit is refused: the field stays empty
            // and a toast is shown.
            Assert.Equal("", Value("RoomLength_Input"));
            Assert.Equal("输入的数字不能以0开头的整数！", Text("ToastWithoutImage/Content"));
            Type("RoomWidth_Input", ".5");
            Assert.Equal("0.5", Value("RoomWidth_Input"));
            Type("Wastage_Input", "80");
            // Wastage above 50 is cut down to 50, not refused.
            Assert.Equal("50", Value("Wastage_Input"));
        }

        [Fact]
        public void ResultsWaitForAllFiveSizesRoundThePriceUpFromHalfAndStopAtTwelveDigits()
        {
            Type("RoomLength_Input", "1");
            Type("RoomWidth_Input", "1");
            Type("TileLength_Input", "1000");
            Type("TileWidth_Input", "1000");
            Type("Price_Input", "0.005");
            // Price and four sizes are filled but Wastage is not, so the count still shows 0.
            Assert.Equal("0", Text("BrickAmount_Label"));
            Type("Wastage_Input", "0");
            Assert.Equal("1", Text("BrickAmount_Label"));
            // 1 tile × 0.005 = 0.005, shown to two decimals with the half rounded up as 0.01.
            Assert.Equal("0.01", Text("TotalPrice_Label"));
            Type("RoomLength_Input", "000000000000");
            // After twelve zeros go into Room length, the count shows the twelve-nines cap and a
            // range toast appears.
            Assert.Equal("999999999999", Text("BrickAmount_Label"));
            Assert.Equal("超出计算范围！", Text("ToastWithoutImage/Content"));
        }
    }
}
