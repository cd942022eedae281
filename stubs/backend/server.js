// Backend for the app: the Azure Mobile Apps server SDK with its default sqlite provider, in memory.
var express = require('express'),
    azureMobileApps = require('azure-mobile-apps');

var app = express(),
    mobile = azureMobileApps();

mobile.tables.add('TodoItem');
app.use(mobile);
app.listen(process.env.PORT || 3000, '127.0.0.1');
