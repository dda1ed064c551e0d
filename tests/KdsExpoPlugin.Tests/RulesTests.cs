/*
 * Checks the small rule types behind the KDS window. CookingPlaceTypeGroupMap parses the group
 * setting leniently, KdsItem defines when two lines are equal, RepeatedErrorFilter suppresses runs
 * of the same error, and ReportOnceSet reports each key once until it is dropped.
 */
using System;
using System.Collections.Generic;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.KdsWindow;
using Resto.Front.Api.VELRERIA.KdsExpoPlugin.Models;
using Xunit;

namespace Resto.Front.Api.VELRERIA.KdsExpoPlugin.Tests
{
    public class RulesTests
    {
        [Fact]
        public void Cooking_place_type_groups_are_parsed_leniently()
        {
            // Entries split on ';' and are trimmed, and keys match case-insensitively. "Grill"
            // with no '=' maps to itself, and "A=B=C" splits at the first '='. An empty key or
            // value is recorded as invalid, but an empty entry between ";;" is skipped silently.
            // The later "sauces=Dips" wins over "Sauces=Sauces". Unknown or null types get the
            // trimmed default "Food".
            var map = CookingPlaceTypeGroupMap.Parse(" drinks = Bar ;Grill; A=B=C;=X;Y=;;Sauces=Sauces;sauces=Dips", " Food ");

            Assert.Equal("Bar", map.GetGroupName("DRINKS "));
            Assert.Equal("Grill", map.GetGroupName("grill"));
            Assert.Equal("B=C", map.GetGroupName("A"));
            Assert.Equal("Dips", map.GetGroupName("Sauces"));
            Assert.Equal("Food", map.GetGroupName("Kitchen"));
            Assert.Equal("Food", map.GetGroupName(null));
            Assert.Equal(new[] { "=X", "Y=" }, map.InvalidEntries);
        }

        [Fact]
        public void A_null_setting_maps_all_to_the_default_and_a_blank_default_throws()
        {
            var map = CookingPlaceTypeGroupMap.Parse(null, "Food");

            Assert.Equal("Food", map.GetGroupName("Drinks"));
            Assert.Empty(map.InvalidEntries);
            // A null setting is accepted, but a blank default group name is rejected.
            Assert.Throws<ArgumentException>(() => CookingPlaceTypeGroupMap.Parse("Drinks=Drinks", " "));
        }

        [Fact]
        public void Items_are_equal_by_name_and_modifiers_in_any_order_with_their_amounts()
        {
            var burger = new KdsItem("Burger", 1, true, Modifiers(("Cheese", 1), ("Bacon", 2)));

            // Equality ignores the item's quantity and cooked flag and the order of its modifiers,
            // but a different modifier amount (Bacon 2 against 1) makes the items unequal.
            Assert.Equal(burger, new KdsItem("Burger", 3, false, Modifiers(("Bacon", 2), ("Cheese", 1))));
            Assert.NotEqual(burger, new KdsItem("Burger", 1, true, Modifiers(("Cheese", 1), ("Bacon", 1))));
        }

        [Fact]
        public void A_repeated_error_is_logged_once_and_counted()
        {
            var filter = new RepeatedErrorFilter();

            // Before any error there is nothing to recover from, and the suppressed count comes
            // out as 0.
            Assert.False(filter.Recovered(out var nothing));
            Assert.Equal(0, nothing);
            Assert.True(filter.ShouldLog(new InvalidOperationException("A")));
            Assert.False(filter.ShouldLog(new InvalidOperationException("A")));
            Assert.False(filter.ShouldLog(new InvalidOperationException("A")));
            // Only the first of three equal errors is logged, so the recovery reports 2
            // suppressed.
            Assert.True(filter.Recovered(out var suppressed));
            Assert.Equal(2, suppressed);
        }

        [Fact]
        public void Alternating_errors_are_each_logged()
        {
            var filter = new RepeatedErrorFilter();

            // Each error is compared only with the one just before it, so A, B, A are all logged.
            Assert.True(filter.ShouldLog(new InvalidOperationException("A")));
            Assert.True(filter.ShouldLog(new InvalidOperationException("B")));
            Assert.True(filter.ShouldLog(new InvalidOperationException("A")));
        }

        [Fact]
        public void A_key_is_reported_once_until_it_is_forgotten()
        {
            var set = new ReportOnceSet<int>();

            Assert.True(set.ShouldReport(1));
            Assert.True(set.ShouldReport(2));
            Assert.False(set.ShouldReport(1));
            // RetainOnly forgets every key outside the given set, so 1 is reported again while 2
            // stays remembered.
            set.RetainOnly(new[] { 2 });
            Assert.False(set.ShouldReport(2));
            Assert.True(set.ShouldReport(1));
        }

        private static List<KdsItemModifier> Modifiers(params (string Name, decimal Qty)[] modifiers)
        {
            var list = new List<KdsItemModifier>();
            foreach (var (name, qty) in modifiers)
            {
                list.Add(new KdsItemModifier(name, qty));
            }

            return list;
        }
    }
}
