#!/bin/sh
# A program for the .NET objects view's tests: reports three live .NET objects of two classes,
# each with its shadow stack (innermost first), to "$DELEAKER_EVENTS" (see README).
ev() { printf "$@" >> "$DELEAKER_EVENTS"; }
ev 'clr\tShop.Order\t40\tShop.Cart.Checkout()\tShop.Program.Main()\n'
ev 'clr\tShop.Order\t48\tShop.Cart.Restock()\tShop.Program.Main()\n'
ev 'clr\tSystem.String\t100\tShop.Program.Main()\n'
